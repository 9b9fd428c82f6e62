// A* Pathfinding Project stand-in: Seeker, the per-agent path requester (working replacement).
using UnityEngine;

namespace Pathfinding
{
    public partial class Seeker : VersionedMonoBehaviour
    {
        private Path currentPath;
        private OnPathDelegate currentCallback;

        public bool IsDone()
        {
            return currentPath == null || currentPath.IsDone();
        }

        /// <summary>
        /// The pool argument is ignored here. In the A* Pathfinding Project it decides whether the
        /// canceled path goes back to the path pool.
        /// </summary>
        public void CancelCurrentPathRequest(bool pool = true)
        {
            if (!IsDone())
            {
                currentPath.FailWithError("Canceled by script (Seeker.CancelCurrentPathRequest)");
            }
        }

        public Path StartPath(Vector3 start, Vector3 end)
        {
            return StartPath(start, end, null);
        }

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            return StartPath(ABPath.Construct(start, end, null), callback);
        }

        public Path StartPath(Path p, OnPathDelegate callback = null)
        {
            if (currentPath != null && !currentPath.IsDone())
            {
                currentPath.FailWithError("Canceled because a new path was requested by the same Seeker. ");
            }
            currentPath = p;
            currentCallback = callback;
            p.callback += OnPathComplete;
            AstarPath.StartPath(p);
            return p;
        }

        private void OnPathComplete(Path p)
        {
            if (p != currentPath || isDestroyed)
            {
                return;
            }
            if (!p.error && p is ABPath ab && p.vectorPath.Count > 0)
            {
                if (ab.startNode != null)
                {
                    p.vectorPath[0] = ab.startNode.ClosestPointOnNode(ab.originalStartPoint);
                }
                if (ab.endNode != null)
                {
                    var end = ab.endNode.ClosestPointOnNode(ab.originalEndPoint);
                    if (p.vectorPath.Count == 1)
                    {
                        p.vectorPath.Add(end);
                    }
                    else
                    {
                        p.vectorPath[p.vectorPath.Count - 1] = end;
                    }
                }
            }
            currentCallback?.Invoke(p);
        }

        protected virtual void OnDestroy()
        {
            CancelCurrentPathRequest();
        }
    }
}
