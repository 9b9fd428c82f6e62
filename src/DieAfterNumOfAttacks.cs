/*
 * Counts attacks the unit on this object makes since its last enable and deals lethal damage once
 * the count reaches numAttacksUntilDeath.
 */
using UnityEngine;

public class DieAfterNumOfAttacks : MonoBehaviour
{
	[SerializeField]
	private int numAttacksUntilDeath;
	private int attacksSinceAlive;
	private StupidUnit unit;

	void OnEnable()
	{
		unit = GetComponent<StupidUnit>();
		if (unit != null)
		{
			unit.AttackingUnit += OnAttackingUnit;
		}

		attacksSinceAlive = 0;
	}

	void OnDisable()
	{
		if (unit != null)
		{
			unit.AttackingUnit -= OnAttackingUnit;
		}
	}

	private void OnAttackingUnit(IDamagable target)
	{
		attacksSinceAlive += 1;
		// Because of >=, a limit of 0 or 1 kills on the first attack.
		if (attacksSinceAlive >= numAttacksUntilDeath)
		{
			unit.DealDamage(new Damage
			{
				damage = unit.CurrentHealth * 2f
			});
		}
	}
}
