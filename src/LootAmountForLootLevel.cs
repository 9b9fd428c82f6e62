/*
 * Serializable pairing of a loot amount with a MapLootNiveu level.
 */
using System;

[Serializable]
public struct LootAmountForLootLevel
{
	public int Amount;

	public MapLootNiveu mapLootNiveu;
}
