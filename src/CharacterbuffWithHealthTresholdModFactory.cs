/*
 * Builds a health-threshold buff mod from two rolled inputs, amount and health, plus the
 * configured buff type. It may be applied more than once unless marked as an effect mod.
 */
using System.Linq;
using UnityEngine;

public class CharacterbuffWithHealthTresholdModFactory : AbstractWeaponModFactory
{
    private const string amount = "amount";
    private const string health = "health";

    [SerializeField]
    private BuffType buff;

    public BuffType Buff
    {
        get => buff;
    }

    public override string[] RequiredModParameters()
    {
        return new[] {amount, health};
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new CharacterbuffWithHealthTresholdMod(buff, findAmountInput(input), findHealthInput(input));
    }

    private static int findAmountInput(WeaponModInput[] input)

    {
        // The cast truncates toward zero, so a rolled amount of 7.8 becomes a buff value of 7.
        return (int)input.First(i => i.name == amount).value;
    }

    /// <summary>
    /// Kept as a fraction of max health, so 0.5 means below half health.
    /// </summary>
    private static float findHealthInput(WeaponModInput[] input)

    {
        // Throws InvalidOperationException when no input is named health.
        return input.First(i => i.name == health).value;
    }

    public override bool CanBeUsedMultipleTimes()
    {
        if (IsEffectMod) return false;
        return true;
    }
}
