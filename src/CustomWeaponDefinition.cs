/*
 * Extends a weapon type specification with five inspector-set arrays of modifier definitions, one
 * for each tier from 1 to 5. Each array is serialized into the asset and exposed through a
 * property that reads or replaces it.
 */
using UnityEngine;

public class CustomWeaponDefinition : WeaponTypeSpecification
{
    /// <summary>
    /// The tiers are independent arrays, and nothing here checks their lengths or contents.
    /// </summary>
    [SerializeField] private WeaponModifierDefinition[] tier1Modifier;
    public WeaponModifierDefinition[] Tier1Modifier
    {
        get { return tier1Modifier; }
        set { this.tier1Modifier = value; }
    }
    [SerializeField] private WeaponModifierDefinition[] tier2Modifier;
    public WeaponModifierDefinition[] Tier2Modifier
    {
        get { return tier2Modifier; }
        set { this.tier2Modifier = value; }
    }
    [SerializeField] private WeaponModifierDefinition[] tier3Modifier;
    public WeaponModifierDefinition[] Tier3Modifier
    {
        get { return tier3Modifier; }
        set { this.tier3Modifier = value; }
    }
    [SerializeField] private WeaponModifierDefinition[] tier4Modifier;
    public WeaponModifierDefinition[] Tier4Modifier
    {
        get { return tier4Modifier; }
        set { this.tier4Modifier = value; }
    }
    [SerializeField] private WeaponModifierDefinition[] tier5Modifier;
    public WeaponModifierDefinition[] Tier5Modifier
    {
        get { return tier5Modifier; }
        set { this.tier5Modifier = value; }
    }
}
