/*
 * An event that does nothing when it starts or is cleaned up.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RA/Modifiers/BlankEvent")]
public class BlankEvent : AbstractGameEvent
{
    public override void CleanupEvent()
    {
    }

    public override void StartEvent()
    {
    }
}
