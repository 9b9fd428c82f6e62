/*
 * Holds the agent's destination and path state and decides when to search. OnUpdate, run by the
 * shared executer for every registered agent, starts a Seeker search once repathRate seconds have
 * passed and none is pending, then hands the frame to the subclass's MovementUpdate. Finished
 * paths are copied into vectorPath with currentWaypoint past the starting point, and the subclass
 * advances currentWaypoint as it moves. Enabling clears the path and registers with
 * AIPathDDExecuter; disabling cancels any search and deregisters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// Base of the game's path-following movement: asks its Seeker for a path to the destination
    /// every repathRate seconds and hands the path to the subclass to move along. Updated by the
    /// AIPathDDExecuter, so many agents share one update loop.
    /// </summary>
    [RequireComponent(typeof(Seeker))]
    public abstract class AIBaseDD : VersionedMonoBehaviour, IAstarAI
    {
        [SerializeField] private float _maxSpeed = 1f;
        [SerializeField] private float _repathRate = 0.5f;
        [SerializeField] private bool _canSearch = true;
        [SerializeField] private bool _canMove = true;
        [SerializeField] private float _radius = 0.5f;
        [SerializeField] private float _height = 1f;
        [SerializeField] protected float endReachedDistance = 0.2f;

        protected Seeker seeker;
        protected readonly List<Vector3> vectorPath = new List<Vector3>();
        protected int currentWaypoint;
        protected Transform tr;
        private bool waitingForPath;
        /// <summary>
        /// Negative infinity means the repath timer has already expired, so the first update after
        /// enable searches at once.
        /// </summary>
        private float lastRepath = float.NegativeInfinity;
        /// <summary>
        /// An infinite destination means none is set, and hasDestination checks only its x.
        /// </summary>
        private Vector3 _destination = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
        private bool registered;

        public float maxSpeed
        {
            get => _maxSpeed;
            set => _maxSpeed = value;
        }

        public float repathRate
        {
            get => _repathRate;
            set => _repathRate = value;
        }

        public bool canSearch
        {
            get => _canSearch;
            set => _canSearch = value;
        }

        public bool canMove
        {
            get => _canMove;
            set => _canMove = value;
        }

        public float radius
        {
            get => _radius;
            set => _radius = value;
        }

        public float height
        {
            get => _height;
            set => _height = value;
        }

        public bool isStopped { get; set; }

        public Action onSearchPath { get; set; }

        public Vector3 destination
        {
            get => _destination;
            set => _destination = value;
        }

        public Vector3 position => tr.position;

        public Quaternion rotation
        {
            get => tr.rotation;
            set => tr.rotation = value;
        }

        public Vector3 velocity { get; protected set; }

        public Vector3 desiredVelocity { get; protected set; }

        public bool hasPath => vectorPath.Count > 0;

        public bool pathPending => waitingForPath;

        /// <summary>
        /// The index is clamped to the last point, so a currentWaypoint past the end still yields
        /// the final point.
        /// </summary>
        public Vector3 steeringTarget => hasPath ? vectorPath[Mathf.Min(currentWaypoint, vectorPath.Count - 1)] : position;

        public float remainingDistance
        {
            get
            {
                if (!hasPath)
                    return float.PositiveInfinity;

                // Distances are measured in the XY plane, so position (0,0) to target (3,4) gives
                // 5. Each later segment from currentWaypoint to the end is then added.
                var distance = Vector2.Distance(position, steeringTarget);
                for (var i = currentWaypoint; i < vectorPath.Count - 1; i++)
                    distance += Vector2.Distance(vectorPath[i], vectorPath[i + 1]);
                return distance;
            }
        }

        /// <summary>
        /// True only on the last waypoint and within endReachedDistance of the final point in XY.
        /// </summary>
        public bool reachedEndOfPath => hasPath && currentWaypoint >= vectorPath.Count - 1 &&
                                        Vector2.Distance(position, vectorPath[vectorPath.Count - 1]) <= endReachedDistance;

        public bool reachedDestination => hasDestination && Vector2.Distance(position, destination) <= endReachedDistance;

        private bool hasDestination => !float.IsPositiveInfinity(_destination.x);

        protected override void Awake()
        {
            base.Awake();
            tr = transform;
            seeker = GetComponent<Seeker>();
            if (seeker == null)
                seeker = gameObject.AddComponent<Seeker>();
        }

        protected virtual void OnEnable()
        {
            lastRepath = float.NegativeInfinity;
            waitingForPath = false;
            vectorPath.Clear();
            velocity = Vector3.zero;
            AIPathDDExecuter.Instance.Register(this);
            registered = true;
        }

        protected virtual void OnDisable()
        {
            if (seeker != null)
                seeker.CancelCurrentPathRequest();
            waitingForPath = false;
            velocity = Vector3.zero;
            // The flag keeps the executer from being asked twice to deregister the same agent.
            if (registered)
            {
                AIPathDDExecuter.Instance.Deregister(this);
                registered = false;
            }
        }

        /// <summary>
        /// One step: repath when due, then move.
        /// </summary>
        public void OnUpdate()
        {
            if (!enabled)
                return;

            // With repathRate 0.5 and a search at 3.0 s, the next one can start at 3.5 s, and only
            // after the previous result has arrived.
            if (canSearch && hasDestination && !waitingForPath && Time.time - lastRepath >= repathRate)
                SearchPath();

            MovementUpdate(Time.deltaTime);
        }

        public void SearchPath()
        {
            if (!hasDestination)
                return;

            // The timer is set before searching, so even a direct path waits a full repathRate
            // before the next search.
            lastRepath = Time.time;
            onSearchPath?.Invoke();

            // Without a graph there is nothing to search; the agent heads straight for its goal.
            if (AstarPath.active == null)
            {
                setVectorPath(new List<Vector3> {position, destination});
                return;
            }

            waitingForPath = true;
            seeker.StartPath(position, destination, OnPathComplete);
        }

        protected void ForceSearchOnNextUpdate()
        {
            lastRepath = float.NegativeInfinity;
        }

        private void OnPathComplete(Path p)
        {
            waitingForPath = false;
            // A failed path leaves the previous path in place, and the next search follows the
            // normal repath timer.
            if (p.error)
                return;
            setVectorPath(p.vectorPath);
        }

        public void SetPath(Path path)
        {
            if (path == null)
            {
                vectorPath.Clear();
                return;
            }

            // A path that isn't computed yet is handed to the Seeker and applied when its callback
            // arrives.
            if (!path.IsDone())
            {
                waitingForPath = true;
                seeker.StartPath(path, OnPathComplete);
                return;
            }

            OnPathComplete(path);
        }

        private void setVectorPath(List<Vector3> points)
        {
            vectorPath.Clear();
            // AddRange copies the points, so later changes to the source list don't affect the
            // agent.
            vectorPath.AddRange(points);
            currentWaypoint = 0;
            // The first point is where the agent already stands.
            if (vectorPath.Count > 1)
                currentWaypoint = 1;
        }

        public void Teleport(Vector3 newPosition, bool clearPath = true)
        {
            tr.position = newPosition;
            if (clearPath)
            {
                seeker.CancelCurrentPathRequest();
                waitingForPath = false;
                vectorPath.Clear();
                velocity = Vector3.zero;
                // Clearing the path also expires the repath timer, so a new path from the new
                // position is searched on the next update.
                lastRepath = float.NegativeInfinity;
            }
        }

        public void Move(Vector3 deltaPosition)
        {
            // Moves the transform directly, leaving the path and the current waypoint untouched.
            tr.position += deltaPosition;
        }

        protected abstract void MovementUpdate(float deltaTime);
    }
}
