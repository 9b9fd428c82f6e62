/*
 * Serializable pool setup: a prefab to pool and a quantity.
 */
using System;
using UnityEngine;

[Serializable]
public struct PrePoolSet
{
	public GameObject prefabToPool;

	public int quantity;
}
