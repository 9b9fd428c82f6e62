// A* Pathfinding Project stand-in: GridGraph, a grid of nodes in the XY plane whose walkability comes from the 2D colliders (working replacement).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public partial class GraphCollision
    {
        public LayerMask mask;

        internal float CheckRadius(float nodeSize)
        {
            // The radius is always half a node. That matches the library only with its default
            // collision diameter of 1, and this stub has no diameter setting.
            return nodeSize * 0.5f;
        }
    }

    public partial class GridGraph : NavGraph
    {
        public int width = 10;
        public int depth = 10;
        public float nodeSize = 1f;
        public Vector3 center;
        public GraphCollision collision = new GraphCollision();
        public GridNode[] nodes;

        internal int scannedWidth;
        internal int scannedDepth;
        internal float scannedNodeSize = 1f;
        internal Vector3 scannedCenter;

        public void SetDimensions(int width, int depth, float nodeSize)
        {
            this.width = Mathf.Max(1, width);
            this.depth = Mathf.Max(1, depth);
            this.nodeSize = nodeSize;
        }

        public GridNode GetNode(int x, int z)
        {
            if (nodes == null || x < 0 || z < 0 || x >= scannedWidth || z >= scannedDepth)
            {
                return null;
            }
            return nodes[z * scannedWidth + x];
        }

        public override void GetNodes(Action<GraphNode> action)
        {
            if (nodes == null)
            {
                return;
            }
            foreach (var n in nodes)
            {
                action(n);
            }
        }

        private static Vector3 NodeCenter(Vector3 c, int w, int d, float ns, int x, int z)
        {
            return new Vector3(c.x + (x + 0.5f - w * 0.5f) * ns, c.y + (z + 0.5f - d * 0.5f) * ns, c.z);
        }

        internal override IEnumerable<Progress> ScanInternal()
        {
            int w = Mathf.Max(1, width);
            int d = Mathf.Max(1, depth);
            float ns = nodeSize > 0f ? nodeSize : 1f;
            var c = center;
            yield return new Progress(0.1f, "Creating nodes");
            var created = new GridNode[w * d];
            for (int z = 0; z < d; z++)
            {
                for (int x = 0; x < w; x++)
                {
                    created[z * w + x] = new GridNode
                    {
                        gridGraph = this,
                        Graph = this,
                        XCoordinateInGrid = x,
                        ZCoordinateInGrid = z,
                        position = (Int3)NodeCenter(c, w, d, ns, x, z),
                        Walkable = true
                    };
                }
            }
            yield return new Progress(0.4f, "Checking colliders");
            CheckWalkability(created, w, d, ns, c, 0, 0, w - 1, d - 1);
            yield return new Progress(0.8f, "Flood filling");
            foreach (var old in nodes ?? new GridNode[0])
            {
                old.Destroyed = true;
            }
            nodes = created;
            scannedWidth = w;
            scannedDepth = d;
            scannedNodeSize = ns;
            scannedCenter = c;
            FloodFill();
        }

        private void CheckWalkability(GridNode[] arr, int w, int d, float ns, Vector3 c, int x0, int z0, int x1, int z1)
        {
            if (x1 < x0 || z1 < z0)
            {
                return;
            }
            float radius = collision.CheckRadius(ns);
            var filter = ContactFilter2D.Legacy(collision.mask, float.NegativeInfinity, float.PositiveInfinity);
            float originX = c.x - w * ns * 0.5f;
            float originY = c.y - d * ns * 0.5f;
            foreach (var col in PhysicsWorld2D.ActiveColliders())
            {
                if (!filter.Accepts(col))
                {
                    continue;
                }
                var s = col.WorldShape();
                if (s.IsEmpty)
                {
                    continue;
                }
                int xa = Math.Max(x0, (int)Math.Ceiling((s.Min.x - radius - originX) / ns - 0.5f));
                int xb = Math.Min(x1, (int)Math.Floor((s.Max.x + radius - originX) / ns - 0.5f));
                int za = Math.Max(z0, (int)Math.Ceiling((s.Min.y - radius - originY) / ns - 0.5f));
                int zb = Math.Min(z1, (int)Math.Floor((s.Max.y + radius - originY) / ns - 0.5f));
                for (int z = za; z <= zb; z++)
                {
                    for (int x = xa; x <= xb; x++)
                    {
                        var node = arr[z * w + x];
                        if (!node.Walkable)
                        {
                            continue;
                        }
                        var p = NodeCenter(c, w, d, ns, x, z);
                        if (s.OverlapsCircle(new Vector2(p.x, p.y), radius))
                        {
                            node.Walkable = false;
                        }
                    }
                }
            }
        }

        internal IEnumerable<GridNode> Neighbours(GridNode node)
        {
            int x = node.XCoordinateInGrid;
            int z = node.ZCoordinateInGrid;
            bool up = Open(x, z + 1);
            bool right = Open(x + 1, z);
            bool down = Open(x, z - 1);
            bool left = Open(x - 1, z);
            if (up)
            {
                yield return GetNode(x, z + 1);
            }
            if (right)
            {
                yield return GetNode(x + 1, z);
            }
            if (down)
            {
                yield return GetNode(x, z - 1);
            }
            if (left)
            {
                yield return GetNode(x - 1, z);
            }
            if (Open(x + 1, z + 1) && (up || right))
            {
                yield return GetNode(x + 1, z + 1);
            }
            if (Open(x + 1, z - 1) && (down || right))
            {
                yield return GetNode(x + 1, z - 1);
            }
            if (Open(x - 1, z - 1) && (down || left))
            {
                yield return GetNode(x - 1, z - 1);
            }
            if (Open(x - 1, z + 1) && (up || left))
            {
                yield return GetNode(x - 1, z + 1);
            }
        }

        private bool Open(int x, int z)
        {
            var n = GetNode(x, z);
            return n != null && n.Walkable;
        }

        internal override void FloodFill()
        {
            if (nodes == null)
            {
                return;
            }
            foreach (var n in nodes)
            {
                n.Area = 0;
            }
            uint area = 0;
            var queue = new Queue<GridNode>();
            foreach (var seed in nodes)
            {
                if (!seed.Walkable || seed.Area != 0)
                {
                    continue;
                }
                area++;
                seed.Area = area;
                queue.Enqueue(seed);
                while (queue.Count > 0)
                {
                    foreach (var n in Neighbours(queue.Dequeue()))
                    {
                        if (n.Area == 0)
                        {
                            n.Area = area;
                            queue.Enqueue(n);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the colliders inside the bounds are checked again. Unlike the library, no other
        /// setting of the GraphUpdateObject, such as set walkability, penalties or tags, is
        /// applied.
        /// </summary>
        internal override void UpdateArea(GraphUpdateObject o)
        {
            if (nodes == null)
            {
                return;
            }
            int w = scannedWidth;
            int d = scannedDepth;
            float ns = scannedNodeSize;
            var c = scannedCenter;
            float originX = c.x - w * ns * 0.5f;
            float originY = c.y - d * ns * 0.5f;
            var min = o.bounds.min;
            var max = o.bounds.max;
            float margin = collision.CheckRadius(ns) + ns * 0.5f;
            int x0 = Math.Max(0, (int)Math.Ceiling((min.x - margin - originX) / ns - 0.5f));
            int x1 = Math.Min(w - 1, (int)Math.Floor((max.x + margin - originX) / ns - 0.5f));
            int z0 = Math.Max(0, (int)Math.Ceiling((min.y - margin - originY) / ns - 0.5f));
            int z1 = Math.Min(d - 1, (int)Math.Floor((max.y + margin - originY) / ns - 0.5f));
            for (int z = z0; z <= z1; z++)
            {
                for (int x = x0; x <= x1; x++)
                {
                    var n = nodes[z * w + x];
                    n.Walkable = true;
                }
            }
            CheckWalkability(nodes, w, d, ns, c, x0, z0, x1, z1);
            FloodFill();
        }

        public override NNInfo GetNearest(Vector3 position, NNConstraint constraint = null)
        {
            if (nodes == null || nodes.Length == 0)
            {
                return new NNInfo();
            }
            int w = scannedWidth;
            int d = scannedDepth;
            float ns = scannedNodeSize;
            var c = scannedCenter;
            int ix = Mathf.Clamp((int)Math.Floor((position.x - (c.x - w * ns * 0.5f)) / ns), 0, w - 1);
            int iz = Mathf.Clamp((int)Math.Floor((position.y - (c.y - d * ns * 0.5f)) / ns), 0, d - 1);
            // A constrained search stops at a fixed 100 units here. The library reads this limit
            // from AstarPath's maxNearestNodeDistance, whose default is 100.
            float maxDistance = constraint != null && constraint.constrainDistance
                ? 100f
                : float.PositiveInfinity;
            GridNode best = null;
            float bestDist = float.PositiveInfinity;
            int maxRing = Math.Max(w, d);
            for (int r = 0; r <= maxRing; r++)
            {
                float ringDist = Math.Max(0, r - 1) * ns;
                if (ringDist > bestDist || ringDist > maxDistance)
                {
                    break;
                }
                for (int z = iz - r; z <= iz + r; z++)
                {
                    if (z < 0 || z >= d)
                    {
                        continue;
                    }
                    bool edgeRow = z == iz - r || z == iz + r;
                    for (int x = ix - r; x <= ix + r; x += edgeRow ? 1 : Math.Max(1, 2 * r))
                    {
                        if (x < 0 || x >= w)
                        {
                            continue;
                        }
                        var n = nodes[z * w + x];
                        if (constraint != null && !constraint.Suitable(n))
                        {
                            continue;
                        }
                        var p = n.ClosestPointOnNode(position);
                        float dist = new Vector2(p.x - position.x, p.y - position.y).magnitude;
                        if (dist < bestDist)
                        {
                            bestDist = dist;
                            best = n;
                        }
                    }
                }
            }
            if (best == null || bestDist > maxDistance)
            {
                return new NNInfo();
            }
            return new NNInfo(best, best.ClosestPointOnNode(position));
        }

        internal List<GraphNode> FindPath(GridNode start, GridNode end)
        {
            var result = new List<GraphNode>();
            if (start == null || end == null || !start.Walkable || !end.Walkable || start.Area != end.Area)
            {
                return null;
            }
            if (start == end)
            {
                result.Add(start);
                return result;
            }
            int count = nodes.Length;
            var g = new float[count];
            var parent = new int[count];
            var closed = new bool[count];
            for (int i = 0; i < count; i++)
            {
                g[i] = float.PositiveInfinity;
                parent[i] = -1;
            }
            int startIndex = start.NodeInGridIndex;
            int endIndex = end.NodeInGridIndex;
            g[startIndex] = 0f;
            var open = new PriorityQueue<int, float>();
            open.Enqueue(startIndex, Heuristic(start, end));
            while (open.Count > 0)
            {
                int current = open.Dequeue();
                if (closed[current])
                {
                    continue;
                }
                closed[current] = true;
                if (current == endIndex)
                {
                    break;
                }
                var node = nodes[current];
                foreach (var next in Neighbours(node))
                {
                    int ni = next.NodeInGridIndex;
                    if (closed[ni])
                    {
                        continue;
                    }
                    bool diagonal = next.XCoordinateInGrid != node.XCoordinateInGrid && next.ZCoordinateInGrid != node.ZCoordinateInGrid;
                    float step = diagonal ? 1.41421356f : 1f;
                    float cost = g[current] + step;
                    if (cost < g[ni])
                    {
                        g[ni] = cost;
                        parent[ni] = current;
                        open.Enqueue(ni, cost + Heuristic(next, end));
                    }
                }
            }
            if (!closed[endIndex])
            {
                return null;
            }
            for (int i = endIndex; i != -1; i = parent[i])
            {
                result.Add(nodes[i]);
            }
            result.Reverse();
            return result;
        }

        private static float Heuristic(GridNode a, GridNode b)
        {
            int dx = Math.Abs(a.XCoordinateInGrid - b.XCoordinateInGrid);
            int dz = Math.Abs(a.ZCoordinateInGrid - b.ZCoordinateInGrid);
            return Math.Max(dx, dz) + 0.41421356f * Math.Min(dx, dz);
        }
    }
}
