using UnityEngine;

/// <summary>
/// A bonus on the run's points (e.g. for the difficulty), shown with its name and percentage.
/// </summary>
public abstract class AbstractRunRatingMultiplier : ScriptableObject, IRunRatingMultiplier
{
    [SerializeField]
    private string nameKey;

    public virtual string Name => Loca.Get(nameKey);

    public abstract float BonusMultiplier { get; }

    public abstract int Value(int points);

    public abstract void StartTracking();

    public abstract void StopTracking();
}
