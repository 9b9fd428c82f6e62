/*
 * Shows reloads per second for weapons with nonzero BulletSpeed, so a faster reload gives a fuller
 * bar.
 */
using UnityEngine;

public sealed class ReloadStatBar : AbstractWeaponstatBar
{
	public override float GetValue(IWeaponStats weapon)
	{
		// Durations under 0.1 count as 0.1, which caps the value at 10 and avoids dividing by
		// zero; a 2 second reload gives 0.5.
		return 1f / Mathf.Clamp(weapon.ReloadDuration, 0.1f, float.PositiveInfinity);
	}

	protected override void ApplyWeapon(IWeaponStats weapon)
	{
		bool active = weapon.BulletSpeed != 0f;
		base.gameObject.SetActive(active);
		float value = GetValue(weapon);
		SetValue(value);
	}
}
