/*
 * Shows the explosion radius of a weapon whose bullet prefab carries a Rocket component, and hides
 * the bar when the result is not positive.
 */
using UnityEngine;

public class ExplosionRadiusStatBar : AbstractWeaponstatBar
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
			Rocket rocket = bulletPrefab.GetComponent<Rocket>();
			if (rocket != null)
			{
				// The buff sum acts as a fraction added to 1, so a radius of 4 with a sum of 0.25
				// gives 5.
				return rocket.ExplosionRadius * (1f + weaponInstance.BuffAccounting.ReadBuffSum(BuffType.ExplosionRadius));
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
