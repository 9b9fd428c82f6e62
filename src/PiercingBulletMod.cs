/// <summary>
/// Apply adds the chance as a PiercingChance buff on the weapon's BuffAccounting, keyed by this
/// mod. Detach removes that keyed buff through the weapon that Apply stored.
/// </summary>
public class PiercingBulletMod : IWeaponMod
{
    private readonly float piercingChance;
    private WeaponInstance myWeapon;

    public PiercingBulletMod(float chance)
    {
        this.piercingChance = chance;
    }

    public void Apply(WeaponInstance instance)
    {
        myWeapon = instance;
        myWeapon.BuffAccounting.AddBuff(this, (int)WeaponBuffs.PiercingChance, piercingChance);
    }

    public void Detach(WeaponInstance instance)
    {
        myWeapon.BuffAccounting.RemoveBuff(this, (int)WeaponBuffs.PiercingChance);
    }
}
