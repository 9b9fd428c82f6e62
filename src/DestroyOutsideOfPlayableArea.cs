using UnityEngine;

public class DestroyOutsideOfPlayableArea : MonoBehaviour, IPlayableMapRequired
{
    /// <summary>
    /// Always true: leaving the playable area removes the whole GameObject, not just this
    /// component.
    /// </summary>
    public bool DestroyWholeGameObjectWhenNotPlayable => true;
}
