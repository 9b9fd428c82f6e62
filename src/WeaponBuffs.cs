/// <summary>
/// Buff kinds kept in a weapon's (and, for Punch, its wielder's) buff accounting, keyed by their
/// number. They start at 101, above the character BuffType numbers, so Punch read from the
/// wielder's accounting meets no character buff.
/// </summary>
public enum WeaponBuffs
{
    Damage = 101,
    Range,
    AttackSpeed,
    AmmoInClip,
    ReloadDuration,
    Accuracy,
    NightTimeDamage,
    PiercingChance,
    BulletModifierCount,
    ExplosionRadius,
    AttackRadiusStart,
    Punch,
    ImprovementCosts,
    DeadlyCrit,
    BonusDmgLowLifeTarget,
    BonusDmgMulti,
    NonStupidEnemyBonusDmg,
    CrossbowFire,
    CrossbowFreeze,
    CrossbowLightning,
    CrossbowGas
}
