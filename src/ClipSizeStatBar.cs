public class ClipSizeStatBar : AbstractWeaponstatBar
{
	public override float GetValue(IWeaponStats weapon)
	{
		// The cast drops any fraction of the clip size.
		return (int)weapon.AmmoInClip;
	}

	protected override void ApplyWeapon(IWeaponStats weapon)
	{
		// Shown only for weapons with a nonzero BulletSpeed.
		bool active = weapon.BulletSpeed != 0f;
		base.gameObject.SetActive(active);
		float value = GetValue(weapon);
		SetValue(value);
	}
}
