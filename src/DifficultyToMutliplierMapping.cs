/*
 * Serializable mapping from a Difficulty to a bonus multiplier and a name override.
 */
using System;

[Serializable]
public struct DifficultyToMutliplierMapping
{
	public Difficulty diff;

	public float bonusMultiplier;

	public string nameOverride;
}
