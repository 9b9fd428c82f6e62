/*
 * Configures BulletTrailMod with a prefab and the rolled amount. Effect mods apply only once;
 * others may be applied repeatedly.
 */
using System.Linq;
using UnityEngine;

public class FireTrailAmmoModFactory : AbstractWeaponModFactory
{
    private const string amount = "amount";

    [SerializeField]
    private GameObject prefabTospawn;

    public override string[] RequiredModParameters()
    {
        return new[] {amount};
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new BulletTrailMod(prefabTospawn, findAmountInput(input));
    }

    private static float findAmountInput(WeaponModInput[] input)

    {
        // Throws InvalidOperationException when no input named amount exists.
        return input.First(i => i.name == amount).value;
    }

    public override bool CanBeUsedMultipleTimes()
    {
        if (IsEffectMod) return false;
        return true;
    }
}
