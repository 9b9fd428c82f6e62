using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cluster of tile prefabs placed together before the map is filled, each at its offset from the
/// cluster's origin cell.
/// </summary>
[CreateAssetMenu(menuName = "Tile MapGen/First Pass Tile")]
public class FirstPassTile : ScriptableObject
{
    [Serializable]
    public class SubTile
    {
        public Vector2 posInTile;
        public TilePrefab tilePrefab;
    }

    public List<SubTile> SubTiles = new();

    /// <summary>
    /// The smallest map, in cells, the cluster may be placed on.
    /// </summary>
    public Vector2Int minMapSize = Vector2Int.one;
}
