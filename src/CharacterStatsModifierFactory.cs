/*
 * Creates a CharacterStatMod from the configured buff type and the rolled value named amount. It
 * may be applied more than once unless flagged as an effect mod.
 */
using System.Linq;
using UnityEngine;

public class CharacterStatsModifierFactory : AbstractWeaponModFactory
{
    private const string amount = "amount";

    [SerializeField]
    private BuffType buff;

    public BuffType Buff
    {
        get => buff;
    }

    public override string[] RequiredModParameters()
    {
        return new[] {amount};
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new CharacterStatMod(buff, findAmountInput(input));
    }

    private static float findAmountInput(WeaponModInput[] input)

    {
        // Throws InvalidOperationException if the inputs lack an entry named amount.
        return input.First(i => i.name == amount).value;
    }

    public override bool CanBeUsedMultipleTimes()
    {
        if (IsEffectMod) return false;
        return true;
    }
}
