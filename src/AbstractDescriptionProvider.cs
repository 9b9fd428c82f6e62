/*
 * Asset base whose subclasses compute description text in place of a fixed string.
 */
using UnityEngine;

public abstract class AbstractDescriptionProvider : ScriptableObject
{
    public abstract string Description { get; }
}
