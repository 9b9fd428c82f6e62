/// <summary>
/// Fills the bar with the weapon's Range and leaves visibility as the base class set it.
/// </summary>
public class RangeStatBar : AbstractWeaponstatBar
{
	public override float GetValue(IWeaponStats weapon)
	{
		return weapon.Range;
	}

	protected override void ApplyWeapon(IWeaponStats weapon)
	{
		float value = GetValue(weapon);
		SetValue(value);
	}
}
