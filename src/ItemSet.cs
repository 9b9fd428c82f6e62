/*
 * Serializable weighted group of item prefabs.
 */
using System;
using UnityEngine;

[Serializable]
public struct ItemSet
{
	public int weight;

	public GameObject[] itemPrefabs;
}
