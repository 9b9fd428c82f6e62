/// <summary>
/// Damage categories; the lowercase normal is an alias equal to Normal (0).
/// </summary>
public enum DamageType
{
	Normal,
	Poison,
	Fire,
	Starvation,
	Unblockable,
	MissedBus,
	Explosive,
	Ice,
	Lightning,
	Bullet,
	normal = Normal
}
