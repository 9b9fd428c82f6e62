/*
 * A factory for PiercingBulletMod that can be created from the editor's Create menu. The input
 * named chance becomes the piercing buff value, First throws if it is missing, and
 * CanBeUsedMultipleTimes returns false.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "RA/WeaponMods/Effect/Piercing Bullet")]
public class PiercingBulletModFactory : AbstractWeaponModFactory
{
    private const string chance = "chance";

    public override string[] RequiredModParameters()
    {
        return new string[] { chance };
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new PiercingBulletMod(input.First(i => i.name == chance).value);
    }

    public override bool CanBeUsedMultipleTimes()
    {
        return false;
    }
}
