/// <summary>
/// Buff types read by weapons, from the weapon's own buffs or from its wielder's.
/// </summary>
public static class BuffIdentifier
{
    public const int WeaponBonusDamage = 320;
    public const int WeaponBonusRange = 321;
    public const int WeaponBonusAttackSpeed = 322;
    public const int WeaponBonusAmmoInClip = 323;
    public const int WeaponBonusReloadDuration = 324;
    public const int WeaponBonusAccuracy = 325;
    public const int NightTimeBonusWeaponDamage = 326;
    public const int GunSlingerSpecial = 327;
    public const int CharacterWeaponBonusAttackSpeed = (int) BuffType.AttackSpeedFactor;
    public const int CharacterRangedAttackSpeed = (int) BuffType.RangedSpeedFactor;
    public const int CharacterMeleeAttackSpeed = (int) BuffType.MeleeSpeedFactor;
    public const int CharacterWeaponBonusReload = (int) BuffType.ReloadTimeDecreaseSum;
}
