/// <summary>
/// Buff types read by weapons, from the weapon's own buffs (the numbers the weapon mods write as
/// WeaponBuffs) or from its wielder's.
/// </summary>
public static class BuffIdentifier
{
    public const int WeaponBonusDamage = (int) WeaponBuffs.Damage;
    public const int WeaponBonusRange = (int) WeaponBuffs.Range;
    public const int WeaponBonusAttackSpeed = (int) WeaponBuffs.AttackSpeed;
    public const int WeaponBonusAmmoInClip = (int) WeaponBuffs.AmmoInClip;
    public const int WeaponBonusReloadDuration = (int) WeaponBuffs.ReloadDuration;
    public const int WeaponBonusAccuracy = (int) WeaponBuffs.Accuracy;
    public const int NightTimeBonusWeaponDamage = (int) WeaponBuffs.NightTimeDamage;
    public const int GunSlingerSpecial = 327;
    public const int CharacterWeaponBonusAttackSpeed = (int) BuffType.AttackSpeedFactor;
    public const int CharacterRangedAttackSpeed = (int) BuffType.RangedSpeedFactor;
    public const int CharacterMeleeAttackSpeed = (int) BuffType.MeleeSpeedFactor;
    public const int CharacterWeaponBonusReload = (int) BuffType.ReloadTimeDecreaseSum;
}
