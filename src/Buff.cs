/// <summary>
/// Buff numbers as ints for the buff accounting: those read from a character are BuffType
/// numbers, those read from a weapon (and its bullets) are WeaponBuffs numbers.
/// </summary>
public static class Buff
{
    public const int Health = (int) BuffType.AbsoluteMaxHealth;
    public const int MaximumHealth = (int) BuffType.AbsoluteMaxHealth;
    public const int Perception = (int) BuffType.PerceptionSum;
    public const int CritMulti = (int) BuffType.CritDamageMultiplier;
    public const int HealMulti = (int) BuffType.HealEffectivenessSum;
    public const int Luck = (int) BuffType.CritFactor;
    public const int CRITICAL_HIT_CHANCE = (int) BuffType.CritFactor;
    public const int WeaponDamage = (int) BuffType.DamageFactorSum;
    public const int DamageMulti = (int) BuffType.DamageFactorSum;
    public const int BonusPierce = (int) WeaponBuffs.PiercingChance;
    public const int DeadlyCrit = (int) WeaponBuffs.DeadlyCrit;
    public const int BonusDmgLowLifeTarget = (int) WeaponBuffs.BonusDmgLowLifeTarget;
    public const int BonusDmgMulti = (int) WeaponBuffs.BonusDmgMulti;
    public const int NonStupidEnemyBonusDmg = (int) WeaponBuffs.NonStupidEnemyBonusDmg;
}
