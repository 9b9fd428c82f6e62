/*
 * Configures BulletMod with a prefab and a rolled amount. Effect mods may be applied only once;
 * others may be applied repeatedly.
 */
using System.Linq;
using UnityEngine;

public sealed class BulletsSpawnOnImpact : AbstractWeaponModFactory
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
        return new BulletMod(prefabTospawn, findAmountInput(input));
    }

    private static float findAmountInput(WeaponModInput[] input)

    {
        // First throws InvalidOperationException when no input is named amount.
        return input.First(i => i.name == amount).value;
    }

    public override bool CanBeUsedMultipleTimes()
    {
        if (IsEffectMod) return false;
        return true;
    }
}
