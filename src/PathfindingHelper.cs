/*
 * Snaps a position to a random point on the nearest pathfinding node, or returns it unchanged when
 * there is no active graph or no node.
 */
using Pathfinding;
using UnityEngine;

public static class PathfindingHelper
{
    public static Vector3 ClosestPosition(this Vector3 pos)
    {
        if (AstarPath.active == null) return pos;

        var node = AstarPath.active.GetNearest(pos, NNConstraint.Default);

        return node.node?.RandomPointOnSurface() ?? pos;
    }
}
