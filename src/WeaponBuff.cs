/// <summary>
/// Weapon buff numbers as ints for the buff accounting, the same numbers as WeaponBuffs.
/// </summary>
public static class WeaponBuff
{
    public const int CROSSBOW_FIRE = (int) WeaponBuffs.CrossbowFire;
    public const int CROSSBOW_FREEZE = (int) WeaponBuffs.CrossbowFreeze;
    public const int CROSSBOW_LIGHTNING = (int) WeaponBuffs.CrossbowLightning;
    public const int CROSSBOW_GAS = (int) WeaponBuffs.CrossbowGas;
}
