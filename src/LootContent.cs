/*
 * Serializable loot entry: an amount of one loot GameObject.
 */
using System;
using UnityEngine;

[Serializable]
public struct LootContent
{
	public int amount;

	public GameObject loot;
}
