/// <summary>
/// Mutable data for one weapon: type, rolled mods, level, tier and repair state.
/// </summary>
public class WeaponBuildInformation
{
    public WeaponModSpec[] ModSpecifications;
    public WeaponTypeSpecification WeaponType;
    public int Level;
    public bool IsRepaired;
    public int Tier;
}
