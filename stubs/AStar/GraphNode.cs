// A* Pathfinding Project stand-in: GraphNode and GridNode, the nodes of a graph (working replacement).
using UnityEngine;

namespace Pathfinding
{
    public abstract partial class GraphNode
    {
        public Int3 position;

        public bool Walkable { get; set; } = true;

        public uint Area { get; set; }

        public bool Destroyed { get; internal set; }

        public NavGraph Graph { get; internal set; }

        public virtual Vector3 RandomPointOnSurface()
        {
            return (Vector3)position;
        }

        public virtual Vector3 ClosestPointOnNode(Vector3 p)
        {
            return (Vector3)position;
        }
    }

    public partial class GridNode : GraphNode
    {
        internal GridGraph gridGraph;

        public int XCoordinateInGrid { get; internal set; }

        public int ZCoordinateInGrid { get; internal set; }

        public int NodeInGridIndex => ZCoordinateInGrid * gridGraph.scannedWidth + XCoordinateInGrid;

        public override Vector3 RandomPointOnSurface()
        {
            float half = gridGraph.scannedNodeSize * 0.5f;
            var c = (Vector3)position;
            return new Vector3(c.x + UnityEngine.Random.Range(-half, half), c.y + UnityEngine.Random.Range(-half, half), c.z);
        }

        /// <summary>
        /// The stub clamps world x and y to the node's square and keeps its z; the package clamps
        /// in the graph's own space and transforms back.
        /// </summary>
        public override Vector3 ClosestPointOnNode(Vector3 p)
        {
            float half = gridGraph.scannedNodeSize * 0.5f;
            var c = (Vector3)position;
            return new Vector3(Mathf.Clamp(p.x, c.x - half, c.x + half), Mathf.Clamp(p.y, c.y - half, c.y + half), c.z);
        }
    }
}
