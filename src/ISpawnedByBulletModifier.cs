/// <summary>
/// Adjusts an object for a weapon and a damagable, with an optional damage ID that defaults to 0.
/// </summary>
public interface ISpawnedByBulletModifier
{
	void ModifyForWeapon(WeaponInstance weapon, IDamagable damagable, int damageID = 0);
}
