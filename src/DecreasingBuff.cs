/*
 * Creates a DecreasingBuffMod from the rolled amount, the configured weapon buff type and the
 * per-shot decrease; such mods can never be applied more than once.
 */
using System.Linq;
using UnityEngine;

public class DecreasingBuff : AbstractWeaponModFactory
{
    private const string amount = "amount";
    [SerializeField] private WeaponBuffs buff;
    [SerializeField] private float decreaseAmount;

    public override string[] RequiredModParameters()
    {
        return new[] {amount};
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new DecreasingBuffMod(input.First(i => i.name == amount).value, buff, decreaseAmount);
    }

    public override bool CanBeUsedMultipleTimes()
    {
        return false;
    }
}
