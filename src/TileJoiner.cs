using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pieces of a tile prefab that change when its edge in one direction is joined to the
/// neighbouring tile.
/// </summary>
[Serializable]
public class TileJoiner
{
    public Direction direction;
    public List<GameObject> ShowOnJoin = new();
    public List<GameObject> HideOnJoin = new();
}
