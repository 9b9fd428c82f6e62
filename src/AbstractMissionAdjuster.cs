using UnityEngine;

/// <summary>
/// Prepares the scene for a chosen map mission before its wave starts.
/// </summary>
public abstract class AbstractMissionAdjuster : ScriptableObject
{
    public abstract void Adjust();
}
