/*
 * Serializable survivor setup for one loot level: skins list, prefab and food count.
 */
using System;
using UnityEngine;

[Serializable]
public struct SurvivorForLootLevel
{
	public MapLootNiveu lootLevel;

	public AbstractScriptableObjectList availableSkins;

	public GameObject SurvivorPrefab;

	public int numberOfFood;
}
