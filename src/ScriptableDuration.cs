using System;
using UnityEngine;

[CreateAssetMenu(menuName = "RA/Scriptable Duration")]
public class ScriptableDuration:ScriptableObject
{
    [SerializeField]
    private long durationInSeconds;

    public long DurationInSeconds => durationInSeconds;

    public double RemainingSeconds(long startTicks)
    {
        // Ticks are 100ns each, so 10,000,000 ticks equal 1s. With duration 300 and 120s elapsed,
        // 180 remain.
        TimeSpan timeSpan = TimeSpan.FromTicks(NowTicks - startTicks);
        // Elapsed time stays fractional, and the result goes negative once the time is past.
        return DurationInSeconds - timeSpan.TotalSeconds;
    }

    public static long NowTicks
    {
        get => DateTime.UtcNow.Ticks;
    }

    public bool DurationFinished(long start)
    {
        return RemainingSeconds(start)<=0;
    }
}
