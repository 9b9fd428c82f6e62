/// <summary>
/// Buff kinds kept in a weapon's (and, for Punch, its wielder's) buff accounting, keyed by their
/// number. Starts at 1, so the default value 0 names no buff.
/// </summary>
public enum WeaponBuffs
{
    Damage = 1,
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
    ImprovementCosts
}
