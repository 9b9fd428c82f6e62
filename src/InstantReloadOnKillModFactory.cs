/*
 * A factory for InstantReloadOnKillMod that can be created from the editor's Create menu. The
 * input named chance sets the reload probability per kill, and a missing input makes First throw.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "RA/WeaponMods/Effect/Instant Reload")]
public class InstantReloadOnKillModFactory : AbstractWeaponModFactory
{
    private const string chance = "chance";

    public override string[] RequiredModParameters()
    {
        return new string[] { chance };
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new InstantReloadOnKillMod(input.First(i => i.name == chance).value);
    }

    public override bool CanBeUsedMultipleTimes()
    {
        return false;
    }
}
