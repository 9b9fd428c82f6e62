/*
 * A factory for KnockbackOnImpact that can be created from the editor's Create menu. The radius
 * comes from the input named radius, while the effect prefab and layer mask are set on the asset
 * and passed to every mod it creates.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "RA/WeaponMods/Effect/KnockbackArea Mod")]
public class KnockbackOnImpactFactory : AbstractWeaponModFactory
{
    private const string Radius = "radius";
    [SerializeField] private GameObject effectPrefab;
    [SerializeField] private LayerMask raycastLayermask;

    public override string[] RequiredModParameters()
    {
        return new string[] { Radius };
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new KnockbackOnImpact(input.First(i => i.name == Radius).value, effectPrefab, raycastLayermask);
    }

    public override bool CanBeUsedMultipleTimes()
    {
        return false;
    }
}
