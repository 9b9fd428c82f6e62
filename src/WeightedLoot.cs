using System;
using UnityEngine;

/// <summary>
/// A loot prefab, how many copies one draw gives, and its weight among the other choices.
/// </summary>
[Serializable]
public struct WeightedLoot
{
    public GameObject Prefab;

    public int Amount;

    public int Weight;
}
