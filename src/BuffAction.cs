/// <summary>
/// Buff types that change how a unit attacks.
/// </summary>
public static class BuffAction
{
    public const int IncreasedDamage = (int) BuffType.DamageFactorSum;
    public const int IncreasedAttackSpeed = (int) BuffType.AttackSpeedFactor;
}
