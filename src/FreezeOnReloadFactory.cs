/*
 * Builds FreezeOnReload from rolled damage and radius plus the configured prefab and layer mask.
 * It may be applied more than once unless marked as an effect mod.
 */
using System.Linq;
using UnityEngine;

public class FreezeOnReloadFactory : AbstractWeaponModFactory
{
    private const string damage = "damage";
    private const string radius = "radius";
    [SerializeField] private GameObject freezePrefab;
    [SerializeField] private LayerMask mask;

    public override string[] RequiredModParameters()
    {
        return new[] {damage, radius, };
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        // Inputs are matched by name, so their order in the array does not matter, but the
        // constructor takes damage before radius.
        return new FreezeOnReload(findDDamageInput(input), findRadiusInput(input), freezePrefab, mask);
    }

    private static float findDDamageInput(WeaponModInput[] input)

    {
        return input.First(i => i.name == damage).value;
    }

    private static float findRadiusInput(WeaponModInput[] input)

    {
        return input.First(i => i.name == radius).value;
    }

    public override bool CanBeUsedMultipleTimes()
    {
        if (IsEffectMod) return false;
        return true;
    }
}
