/*
 * Serializable drop entry: an amount, a weight and an array of item prefabs.
 */
using System;
using UnityEngine;

[Serializable]
public struct DropItemSet
{
	public int amount;

	public int weight;

	public GameObject[] itemPrefab;
}
