using UnityEngine;

/// <summary>
/// Decides whether a mission generator may offer its mission right now.
/// </summary>
public abstract class AbstractAvailabilityChecker : ScriptableObject
{
    public abstract bool IsAvailable { get; }
}
