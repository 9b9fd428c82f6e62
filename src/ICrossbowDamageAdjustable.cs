/// <summary>
/// Lets a caller set a crossbow's damage value.
/// </summary>
public interface ICrossbowDamageAdjustable
{
	void SetDamage(float damage);
}
