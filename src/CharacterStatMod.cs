/// <summary>
/// Adds a single character buff of the configured type and value while attached, keyed by this mod
/// instance; nothing happens when the weapon has no character.
/// </summary>
public class CharacterStatMod : IWeaponMod
{
    public float Value { get; }
    public BuffType WeaponBuff { get; }

    public CharacterStatMod(BuffType buffType, float valueAdjustment)
    {
        WeaponBuff = buffType;
        Value = valueAdjustment;
    }

    public void Apply(WeaponInstance weapon)
    {
        if (weapon.Character != null)
        {
            weapon.Character.BuffAccounting.AddBuff(this, (int) WeaponBuff, Value);
        }
    }

    public void Detach(WeaponInstance weapon)
    {
        if (weapon.Character != null)
        {
            weapon.Character.BuffAccounting.RemoveBuff(this, (int) WeaponBuff);
        }
    }
}
