/// <summary>
/// Buff types of character effects.
/// </summary>
public static class BuffEffect
{
    public const int ExperienceGainMultiplier = (int) BuffType.XPMulti;
}
