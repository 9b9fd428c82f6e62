/// <summary>
/// Apply adds valueAdjustment to the weapon's BuffAccounting under the configured buff type, keyed
/// by this mod. Detach removes that keyed entry again.
/// </summary>
public class WeaponStatsMod : IWeaponMod
{
    readonly WeaponBuffs weaponBuff;
    readonly float valueAdjustment;

    public WeaponStatsMod(WeaponBuffs buffType, float valueAdjustment)
    {
        weaponBuff = buffType;
        this.valueAdjustment = valueAdjustment;
    }

    public void Apply(WeaponInstance weapon)
    {
        weapon.BuffAccounting.AddBuff(this, (int)weaponBuff, valueAdjustment);
    }

    public void Detach(WeaponInstance weapon)
    {
        weapon.BuffAccounting.RemoveBuff(this, (int)weaponBuff);
    }
}
