/// <summary>
/// Weapon mod that is applied to and detached from a WeaponInstance.
/// </summary>
public interface IWeaponMod
{
	void Apply(WeaponInstance instance);

	void Detach(WeaponInstance instance);
}
