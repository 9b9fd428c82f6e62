using System;
using UnityEngine;

/// <summary>
/// A place on the map the squad is sent to; reports the first survivor to walk into its trigger.
/// </summary>
public class TargetArea : MonoBehaviour
{
    public event Action<CharacterBehaviour> Reached;

    public bool WasReached { get; private set; }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (WasReached)
        {
            return;
        }
        CharacterBehaviour character = other.GetComponentInParent<CharacterBehaviour>();
        if (character == null)
        {
            return;
        }
        WasReached = true;
        Reached?.Invoke(character);
    }
}
