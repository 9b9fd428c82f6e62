/*
 * Serializable weighted loot levels for a single progression value.
 */
using System;

[Serializable]
public struct LootLevelWeightForProgression
{
	public WeightedLootLevel[] weightedLootLevels;

	public float forProgression;
}
