/*
 * Shooter with a Damage template and ShootBullet taking ignored colliders, direction, speed,
 * damage and range.
 */
using UnityEngine;

public interface IShootable : IDamageTypable
{
	Damage Damage { get; }

	void ShootBullet(Collider2D[] ignoreColliders, Vector3 dir, float tspeed, Damage dam, float maxRange);
}
