// A* Pathfinding Project stand-in: NavGraph, the base of the graphs held by AstarPath (working replacement).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public abstract partial class NavGraph
    {
        public string name;

        public AstarPath active => AstarPath.active;

        public abstract void GetNodes(Action<GraphNode> action);

        public virtual NNInfo GetNearest(Vector3 position, NNConstraint constraint = null)
        {
            GraphNode best = null;
            float bestDist = float.PositiveInfinity;
            GetNodes(n =>
            {
                if (constraint != null && !constraint.Suitable(n))
                {
                    return;
                }
                float d = ((Vector3)n.position - position).sqrMagnitude;
                if (d < bestDist)
                {
                    bestDist = d;
                    best = n;
                }
            });
            return best == null ? new NNInfo() : new NNInfo(best, best.ClosestPointOnNode(position));
        }

        public void Scan()
        {
            if (AstarPath.active != null)
            {
                AstarPath.active.Scan(this);
            }
            else
            {
                // With no active AstarPath, this stub runs the graph's scan steps itself, whereas
                // the package's Scan always hands the graph to AstarPath.active.
                foreach (var step in ScanInternal())
                {
                }
            }
        }

        internal abstract IEnumerable<Progress> ScanInternal();

        internal abstract void UpdateArea(GraphUpdateObject o);

        internal abstract void FloodFill();
    }
}
