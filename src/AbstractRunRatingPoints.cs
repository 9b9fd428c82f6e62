using UnityEngine;

/// <summary>
/// A rated stat of a run (kills, days, parts...) with its count and the points it gives.
/// </summary>
public abstract class AbstractRunRatingPoints : ScriptableObject, IRunRatingPoints
{
    [SerializeField]
    private string nameKey;

    public virtual string Name => Loca.Get(nameKey);

    public abstract int Value { get; }

    public abstract int Count { get; }

    public abstract void StartTracking();

    public abstract void StopTracking();
}
