/// <summary>
/// A mod of a weapon's build information: the factory, its rolled inputs and whether it is a
/// bonus mod.
/// </summary>
public class WeaponModSpec
{
    public AbstractWeaponModFactory ModFactory;
    public WeaponModInput[] ModInputs;
    public bool IsBonusMod;
}
