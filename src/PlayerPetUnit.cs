/*
 * Pet unit whose stats come from serialized fields: each enable resets health to the configured
 * maximum, damage and attack speed scale with buffs, and targets are StupidEnemy instances
 * registered with KillObserver.
 */
using UnityEngine;

public class PlayerPetUnit : StupidUnit, IPlayerUnit
{
	[SerializeField]
	private float _meleeRange;
	[SerializeField]
	private float _damagePerAttack;
	[SerializeField]
	private float _movementSpeed;
	[SerializeField]
	private float _attacksPerSecond;
	[SerializeField]
	private float maxHealth;

	protected override void onEnable()
	{
		MaxHealth = maxHealth;
		CurrentHealth = MaxHealth;
	}

	public override float MeleeRange => _meleeRange;

	protected override float DamagePerAttack
		=> _damagePerAttack * (1 + BuffAccounting.ReadBuffSum(BuffAction.IncreasedDamage));

	protected override float MovementSpeed => _movementSpeed;

	protected override float AttacksPerSecond =>
		_attacksPerSecond * (1 + BuffAccounting.ReadBuffProduct(BuffAction.IncreasedAttackSpeed));

	public override float Priority => _priority;

	protected override void findTargetImpl()
	{
		// The list is rebuilt from scratch on each search, so enemies no longer registered drop
		// out.
		cachedUnits.Clear();
		foreach (IDamagable damagable in GameObjectSingleton<KillObserver>.Instance.RegistereDamagables)
		{
			if (damagable is StupidEnemy enemy)
			{
				cachedUnits.Add(enemy);
			}
		}
	}
}
