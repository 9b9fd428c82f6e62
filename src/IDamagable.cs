/*
 * Damage receiver: DealDamage takes a Damage, with before and received events, life percentage and
 * position.
 */
using System;
using UnityEngine;

public interface IDamagable
{
	event Action<IDamagable, Damage> ReceivedDamage;

	event Action<IDamagable, Damage> BeforeDamage;

	void DealDamage(Damage damage);

	bool IsCompletelyDamaged { get; }

	float RemainingLifePercentage { get; }

	Vector3 Position { get; }
}
