/// <summary>
/// An inventory weapon tied to a custom weapon definition. It is either built fresh from a
/// definition and a level, with newly rolled modifiers, or rebuilt from existing build information
/// without rolling anything.
/// </summary>
public class CustomWeapon : InventoryWeapon
{
    public int CurrentTier;

    private CustomWeaponDefinition customWeaponDefinition;

    public CustomWeaponDefinition CustomWeaponDefinition
    {
        get { return customWeaponDefinition; }
        set { customWeaponDefinition = value; }
    }

    public CustomWeapon(CustomWeaponDefinition typeSpec, int level) : base(typeSpec, level, 0)
    {
        // Tier is copied from CurrentTier, which this constructor never assigns.
        BuildInformation = new WeaponBuildInformation
        {
            WeaponType = typeSpec,
            Level = level,
            Tier = CurrentTier
        };

        // Modifiers are rolled from the weapon type and attached only after the build information
        // exists.
        WeaponModSpec[] modifierInstances = WeaponBuilder.RollModifiers(BuildInformation.WeaponType);
        CustomWeaponDefinition = typeSpec;
        BuildInformation.ModSpecifications = modifierInstances;
    }

    public CustomWeapon(WeaponBuildInformation buildInfo, CustomWeaponDefinition typeSpec) : base(buildInfo)
    {
        BuildInformation = buildInfo;
        CustomWeaponDefinition = typeSpec;
    }
}
