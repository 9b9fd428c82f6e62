using Pathfinding;
using UnityEngine;

/// <summary>
/// Whether a point can be walked to from another, by the connected areas of the pathfinding
/// graph.
/// </summary>
public static class ReachabilityExtension
{
    public static bool IsReachableFrom(this Transform target, Vector3 origin, float maxDistanceToGraph = -1)
    {
        return IsReachableFrom(target.position, origin, maxDistanceToGraph);
    }

    /// <summary>
    /// Both points are taken to their nearest walkable nodes; a non-negative maxDistanceToGraph
    /// also rejects a target farther than that from its node. Without a scanned graph every
    /// point counts as reachable; a point with no walkable node near it does not.
    /// </summary>
    public static bool IsReachableFrom(this Vector3 target, Vector3 origin, float maxDistanceToGraph = -1)
    {
        var astar = AstarPath.active;
        if (astar == null)
        {
            return true;
        }

        if (astar.GetNearest(origin, NNConstraint.None).node == null)
        {
            return true;
        }

        var constraint = NNConstraint.Default;
        var targetNode = astar.GetNearest(target, constraint);
        var originNode = astar.GetNearest(origin, constraint);
        if (targetNode.node == null || originNode.node == null)
        {
            return false;
        }

        if (maxDistanceToGraph >= 0 && Vector2.Distance(targetNode.position, target) > maxDistanceToGraph)
        {
            return false;
        }

        return targetNode.node.Area == originNode.node.Area;
    }
}
