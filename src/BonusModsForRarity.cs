/*
 * Serializable entry giving a bonus mod count for a Rarity, plus an in-use flag.
 */
using System;

[Serializable]
public struct BonusModsForRarity
{
	public Rarity Rarity;

	public int BonusMods;

	public bool InUse;
}
