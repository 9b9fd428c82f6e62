/*
 * A factory for WeaponStatsMod that can be created from the editor's Create menu. The buff type is
 * chosen on the asset, and the value comes from the input named amount; First throws if that input
 * is missing.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "RA/WeaponMods/Weapon Stat Modifier")]
public class WeaponStatsModifierFactory : AbstractWeaponModFactory
{
    private const string amount = "amount";
    [SerializeField] private WeaponBuffs buff;

    public WeaponBuffs Buff
    {
        get { return buff; }
    }

    public override string[] RequiredModParameters()
    {
        return new string[] { amount };
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new WeaponStatsMod(buff, findAmountInput(input));
    }

    private static float findAmountInput(WeaponModInput[] input)
    {
        return input.First(i => i.name == amount).value;
    }

    public override bool CanBeUsedMultipleTimes()
    {
        // Stacking is allowed unless the base class's IsEffectMod is set.
        if (IsEffectMod)
            return false;

        return true;
    }
}
