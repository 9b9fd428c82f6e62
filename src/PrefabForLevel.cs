/*
 * Serializable prefab array with an amount for one level.
 */
using System;
using UnityEngine;

[Serializable]
public struct PrefabForLevel
{
	public GameObject[] Prefabs;

	public int amount;

	public int Level;
}
