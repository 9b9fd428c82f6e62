/*
 * Makes an enemy's attacks on a character with a LootSack cause that character to drop loot,
 * rolling once per steal attempt.
 */
using UnityEngine;

public class StealOnDamage : MonoBehaviour
{
	[SerializeField] private float chanceToSteal;
	private StupidEnemy enemy;
	[SerializeField] private int stealAttemps;

	private void Start()
	{
		enemy = GetComponent<StupidEnemy>();
		enemy.AttackingUnit += steal;
	}

	private void OnDestroy()
	{
		if (enemy != null)
			enemy.AttackingUnit -= steal; 
	}

	private void steal(IDamagable unit)
	{
		var character = unit as CharacterBehaviour;
		if (character == null || character.Equals(null))
			return;

		var sack = character.GetComponent<LootSack>();
		if (sack == null || sack.Equals(null))
			return;
		// Each of the stealAttemps rolls draws 0–99 and drops loot when the roll is at or below
		// chanceToSteal: a value of 25 passes on 26 of the 100 rolls.
		for (var i = 0; i < stealAttemps; i++)
			if (UnityEngine.Random.Range(0, 100) <= chanceToSteal)
				sack?.DropRandomLoot();
	}
}
