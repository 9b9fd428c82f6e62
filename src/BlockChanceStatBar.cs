using System.Linq;

public class BlockChanceStatBar : AbstractWeaponstatBar
{
	public override float GetValue(IWeaponStats weapon)
	{
		if (weapon is WeaponInstance weaponInstance)
		{
			// Only CharacterStatMod entries with BlockChanceSum count; each value is scaled by
			// 100, so 0.1 shows as 10.
			CharacterStatMod[] array = weaponInstance.Mods.OfType<CharacterStatMod>().ToArray();
			float num = 0f;
			CharacterStatMod[] array2 = array;
			foreach (CharacterStatMod characterStatMod in array2)
			{
				if (characterStatMod.WeaponBuff == BuffType.BlockChanceSum)
				{
					num += characterStatMod.Value * 100f;
				}
			}
			return num;
		}
		// Stats that are not a WeaponInstance show zero.
		return 0f;
	}

	protected override void ApplyWeapon(IWeaponStats weapon)
	{
		// Like the attack radius bar, shown only when BulletSpeed is zero.
		bool active = weapon.BulletSpeed != 0f;
		base.gameObject.SetActive(!active);
		float value = GetValue(weapon);
		SetValue(value);
	}
}
