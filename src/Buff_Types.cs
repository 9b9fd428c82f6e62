/// <summary>
/// Buff types of the older skill effects.
/// </summary>
public static class Buff_Types
{
    public const int HEALTH = (int) BuffType.AbsoluteMaxHealth;
    public const int MELEE_DAMAGE = (int) BuffType.MeleeDamageFactorSum;
    public const int LIFEGUARD = 310;
    public const int KNOCKBACK_DAMAGE = (int) WeaponBuffs.Punch;
}
