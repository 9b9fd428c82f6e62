/// <summary>
/// Creates a LegendaryMod, which needs no inputs. RequiredModParameters returns null rather than an
/// array, and CanBeUsedMultipleTimes returns false.
/// </summary>
public class LegendaryModFactory : AbstractWeaponModFactory
{
    public override bool CanBeUsedMultipleTimes()
    {
        return false;
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new LegendaryMod();
    }

    public override string[] RequiredModParameters()
    {
        return null;
    }
}
