/*
 * A factory for HealOnKillMOd that can be created from the editor's Create menu. It takes the
 * single input named amount, which is passed to Heal on each qualifying kill, and
 * CanBeUsedMultipleTimes returns false.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "RA/WeaponMods/Effect/HealOnKIll")]
public sealed class HealOnKillEffectModFactory : AbstractWeaponModFactory
{
    private const string amount = "amount";

    public override string[] RequiredModParameters()
    {
        return new string[] { amount };
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        // First throws InvalidOperationException if no input is named amount.
        return new HealOnKillMOd(input.First(i => i.name == amount).value);
    }

    public override bool CanBeUsedMultipleTimes()
    {
        return false;
    }
}
