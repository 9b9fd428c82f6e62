/*
 * Shows how many pellets a weapon with a ShotgunBullet prefab fires, and hides the bar when the
 * count is zero or less.
 */
using UnityEngine;

public class PelletCountStatBar : AbstractWeaponstatBar
{
	public override float GetValue(IWeaponStats weapon)
	{
		if (weapon is WeaponInstance weaponInstance)
		{
			GameObject bulletPrefab = weaponInstance.WeaponType.WeaponInformation.BulletPrefab;
			if (bulletPrefab == null)
			{
				return 0f;
			}
			ShotgunBullet shotgunBullet = bulletPrefab.GetComponent<ShotgunBullet>();
			if (shotgunBullet != null)
			{
				// This is the base pellet count plus the summed pellet buff, truncated toward
				// zero, so 6 pellets and a sum of 2.5 give 8.
				return (int)((float)shotgunBullet.NumberOfBullets + 1f * weaponInstance.BuffAccounting.ReadBuffSum(BuffType.ByPelletCountAdd));
			}
			return 0f;
		}
		return 0f;
	}

	protected override void ApplyWeapon(IWeaponStats weapon)
	{
		float value = GetValue(weapon);
		base.gameObject.SetActive(value > 0f);
		SetValue(value);
	}
}
