/// <summary>
/// Fills the bar with the weapon's attacks per second and leaves visibility as the base class set
/// it.
/// </summary>
public class AttackSpeedStatBar : AbstractWeaponstatBar
{
	public override float GetValue(IWeaponStats weapon)
	{
		return weapon.AttacksPerSeconds;
	}

	protected override void ApplyWeapon(IWeaponStats weapon)
	{
		SetValue(GetValue(weapon));
	}
}
