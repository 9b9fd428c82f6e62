/*
 * This maps a progress value to a set of weighted loot levels, and prefers an entry for that exact
 * progress.
 */
using System.Linq;
using UnityEngine;

public class LootLevelProgression : ScriptableObject {
	[SerializeField]
	private LootLevelWeightForProgression[] weightsForProgression;

	public LootLevelWeightForProgression GetWeightedLootLevels(float progression) {
		var lootLevels = weightsForProgression.Where(t => t.forProgression == progression).ToArray().FirstOrDefault();
		// An entry equal to a default-constructed value counts as no exact match, which sends the
		// lookup to the fallback ordering.
		if(lootLevels.Equals(new LootLevelWeightForProgression()))
			return weightsForProgression.OrderBy(t => t.forProgression > progression).ThenByDescending(t => t.forProgression).FirstOrDefault();
		return lootLevels;

	}
}
