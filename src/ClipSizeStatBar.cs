/// <summary>
/// Shows the clip's ammo count truncated to a whole number, visible only for weapons with nonzero
/// BulletSpeed.
/// </summary>
public class ClipSizeStatBar : AbstractWeaponstatBar
{
	public override float GetValue(IWeaponStats weapon)
	{
		return (int)weapon.AmmoInClip;
	}

	protected override void ApplyWeapon(IWeaponStats weapon)
	{
		base.gameObject.SetActive(weapon.BulletSpeed != 0f);
		SetValue(GetValue(weapon));
	}
}
