/*
 * Shows block chance as a percentage summed from a weapon's character stat mods, visible only for
 * weapons whose BulletSpeed is zero.
 */
using System.Linq;

public class BlockChanceStatBar : AbstractWeaponstatBar
{
	public override float GetValue(IWeaponStats weapon)
	{
		if (weapon is WeaponInstance weaponInstance)
		{
			CharacterStatMod[] statMods = weaponInstance.Mods.OfType<CharacterStatMod>().ToArray();
			float blockChance = 0f;
			foreach (CharacterStatMod characterStatMod in statMods)
			{
				if (characterStatMod.WeaponBuff == BuffType.BlockChanceSum)
				{
					// Each matching mod value is scaled by 100, so mods of 0.1 and 0.15 sum to 25.
					blockChance += characterStatMod.Value * 100f;
				}
			}
			return blockChance;
		}
		return 0f;
	}

	protected override void ApplyWeapon(IWeaponStats weapon)
	{
		bool active = weapon.BulletSpeed != 0f;
		base.gameObject.SetActive(!active);
		SetValue(GetValue(weapon));
	}
}
