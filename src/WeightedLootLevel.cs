using System;

/// <summary>
/// A loot level and its weight among the levels offered for a progression.
/// </summary>
[Serializable]
public struct WeightedLootLevel
{
    public MapLootNiveu lootlevel;

    public int Weight;
}
