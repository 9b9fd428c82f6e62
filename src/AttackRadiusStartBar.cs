/// <summary>
/// Shows the summed attack-radius-start buff of a WeaponInstance, or 0 for other stats, and is
/// visible only when the weapon's BulletSpeed is zero.
/// </summary>
public class AttackRadiusStartBar : AbstractWeaponstatBar
{
	public override float GetValue(IWeaponStats weapon)
	{
		if (weapon is WeaponInstance weaponInstance)
		{
			return weaponInstance.BuffAccounting.ReadBuffSum(BuffType.ByAttackRadiusStartAdd);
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
