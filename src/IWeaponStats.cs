/// <summary>
/// Read-only weapon stats: damage, range, attack rate, clip, reload, bullet speed, melee delay,
/// precision and attack type.
/// </summary>
public interface IWeaponStats
{
	float Damage { get; }

	float Range { get; }

	float AttacksPerSeconds { get; }

	float AmmoInClip { get; }

	float ReloadDuration { get; }

	float BulletSpeed { get; }

	float MeleeDamageDelay { get; }

	float Precision { get; }

	WeaponAttackType AttackType { get; }
}
