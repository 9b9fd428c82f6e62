/*
 * A factory for PushEffectMod that can be created from the editor's Create menu. The input named
 * chance sets the push probability per hit, and a missing input makes First throw.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "RA/WeaponMods/Effect/Push Mod")]
public class PushEffectModModFactory : AbstractWeaponModFactory
{
    private const string chance = "chance";

    public override string[] RequiredModParameters()
    {
        return new string[] { chance };
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new PushEffectMod(input.First(i => i.name == chance).value);
    }

    public override bool CanBeUsedMultipleTimes()
    {
        return false;
    }
}
