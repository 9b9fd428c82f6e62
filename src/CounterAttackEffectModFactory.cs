/*
 * Builds CounterAttackMod instances from named inputs. The one required input, amount, becomes the
 * multiplier for reflected damage, and CanBeUsedMultipleTimes returns false.
 */
using System.Linq;

public class CounterAttackEffectModFactory : AbstractWeaponModFactory
{
    private const string amount = "amount";

    public override string[] RequiredModParameters()
    {
        return new string[] { amount };
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        // First throws InvalidOperationException when no input is named amount.
        return new CounterAttackMod(input.First(i => i.name == amount).value);
    }

    public override bool CanBeUsedMultipleTimes()
    {
        return false;
    }
}
