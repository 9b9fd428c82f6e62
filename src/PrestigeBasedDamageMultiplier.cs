/*
 * Scales damage up by 15 percent per prestige level, rounding up; with no prestige source the
 * increase is zero.
 */
using UnityEngine;

public class PrestigeBasedDamageMultiplier
{
    private static readonly float damageIncreaseFactor = 0.15f;

    private readonly IPrestigeLevel prestige;
    public PrestigeBasedDamageMultiplier(IPrestigeLevel prestigeLevel)
    {
        prestige = prestigeLevel;
    }

    public float CurrentDamageIncrease => damageIncreaseFactor * (prestige?.CurrentPrestigeLevel ?? 0);

    public int IncreaseDamage(int damage)
    {
        // Example: prestige 1 gives a factor of 1.15, so damage 7 becomes ceil(8.05) = 9.
        return Mathf.CeilToInt(damage * (1 + CurrentDamageIncrease));
    }
}
