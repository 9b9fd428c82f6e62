// A* Pathfinding Project stand-in: Path and ABPath, a path request and its result (working replacement).
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public enum PathCompleteState
    {
        NotCalculated = 0,
        Error = 1,
        Complete = 2,
        Partial = 3
    }

    public enum PathState
    {
        Created = 0,
        PathQueue = 1,
        Processing = 2,
        ReturnQueue = 3,
        Returned = 4
    }

    public abstract partial class Path
    {
        public OnPathDelegate callback;
        public List<GraphNode> path = new List<GraphNode>();
        public List<Vector3> vectorPath = new List<Vector3>();
        public NNConstraint nnConstraint = PathNNConstraint.Default;

        public PathCompleteState CompleteState { get; protected set; }

        public PathState PipelineState { get; internal set; }

        public bool error => CompleteState == PathCompleteState.Error;

        public bool IsDone()
        {
            return PipelineState == PathState.Returned;
        }

        /// <summary>
        /// The message is ignored in this stub. In the A* Pathfinding Project it is also added to
        /// the path's error log.
        /// </summary>
        public void FailWithError(string msg)
        {
            CompleteState = PathCompleteState.Error;
        }

        internal abstract void Calculate();

        internal void Return()
        {
            PipelineState = PathState.Returned;
            callback?.Invoke(this);
        }
    }

    public partial class ABPath : Path
    {
        public Vector3 originalStartPoint;
        public Vector3 originalEndPoint;
        public Vector3 startPoint;
        public GraphNode startNode;
        public GraphNode endNode;

        public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            return new ABPath
            {
                originalStartPoint = start,
                originalEndPoint = end,
                startPoint = start,
                callback = callback
            };
        }

        internal override void Calculate()
        {
            if (error)
            {
                return;
            }
            var astar = AstarPath.active;
            if (astar == null)
            {
                FailWithError("No AstarPath object found in the scene. ");
                return;
            }
            var startConstraint = NNConstraint.Default;
            var startInfo = astar.GetNearest(originalStartPoint, startConstraint);
            startNode = startInfo.node;
            if (startNode == null)
            {
                FailWithError("Couldn't find a node close to the start point. ");
                return;
            }
            var endConstraint = nnConstraint ?? PathNNConstraint.Default;
            if (endConstraint is PathNNConstraint pathConstraint)
            {
                pathConstraint.SetStart(startNode);
            }
            var endInfo = astar.GetNearest(originalEndPoint, endConstraint);
            endNode = endInfo.node;
            if (endNode == null)
            {
                FailWithError("Couldn't find a node close to the end point. ");
                return;
            }
            startPoint = startInfo.position;
            // Unlike the A* Pathfinding Project, which searches any graph type, this stub finds a
            // path only when both nodes are on one grid graph, and fails otherwise.
            var grid = startNode.Graph as GridGraph;
            if (grid == null || endNode.Graph != grid)
            {
                FailWithError("Start and end nodes are not on the same grid graph. ");
                return;
            }
            var nodes = grid.FindPath(startNode as GridNode, endNode as GridNode);
            if (nodes == null)
            {
                FailWithError("Path could not be found. ");
                return;
            }
            path = nodes;
            vectorPath = new List<Vector3>(nodes.Count);
            foreach (var n in nodes)
            {
                vectorPath.Add((Vector3)n.position);
            }
            CompleteState = PathCompleteState.Complete;
        }
    }
}
