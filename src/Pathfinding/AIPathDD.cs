/*
 * Each MovementUpdate spends maxSpeed times deltaTime of travel along vectorPath, possibly passing
 * several waypoints in one frame, and records the actual displacement per second as velocity.
 * Nothing moves while movement is disabled, stopped or pathless, or when the time step is zero.
 */
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// Moves its transform along the current path at maxSpeed, waypoint by waypoint, and stops at
    /// the end of the path.
    /// </summary>
    public class AIPathDD : AIBaseDD, IPathfinder
    {
        [SerializeField] private float pickNextWaypointDist = 0.3f;

        public bool CanMove
        {
            get => canMove;
            set => canMove = value;
        }

        public float MaxSpeed
        {
            get => maxSpeed;
            set => maxSpeed = value;
        }

        public float RepathRate
        {
            get => repathRate;
            set => repathRate = value;
        }

        public bool ReachedEndOfPath => reachedEndOfPath;

        public void ForceRepath()
        {
            ForceSearchOnNextUpdate();
        }

        protected override void MovementUpdate(float deltaTime)
        {
            if (!canMove || isStopped || !hasPath || maxSpeed <= 0f || deltaTime <= 0f)
            {
                velocity = Vector3.zero;
                desiredVelocity = Vector3.zero;
                return;
            }

            var pos = tr.position;
            var step = maxSpeed * deltaTime;
            var start = pos;
            var last = vectorPath.Count - 1;

            while (step > 0f)
            {
                var waypoint = vectorPath[currentWaypoint];
                // The waypoint's z is replaced by the agent's, so motion stays in the agent's
                // current plane.
                waypoint.z = pos.z;
                var toWaypoint = waypoint - pos;
                var distance = toWaypoint.magnitude;
                var isLast = currentWaypoint >= last;

                if (isLast && distance <= endReachedDistance)
                    break;

                // A waypoint within pickNextWaypointDist counts as passed without spending any of
                // the step.
                if (!isLast && distance <= pickNextWaypointDist)
                {
                    currentWaypoint++;
                    continue;
                }

                // The final approach stops half of endReachedDistance short of the last point,
                // inside the reach radius. With 0.2, a point 1 unit away and a step of 2, it moves
                // 0.9 and ends 0.1 away.
                var stepHere = isLast ? Mathf.Min(step, distance - endReachedDistance * 0.5f) : Mathf.Min(step, distance);
                if (stepHere <= 0f)
                    break;
                pos += toWaypoint / distance * stepHere;
                step -= stepHere;

                // Step left over after reaching an intermediate waypoint carries on toward the
                // next one within the same frame.
                if (!isLast && stepHere >= distance)
                    currentWaypoint++;
                else if (isLast)
                    break;
            }

            tr.position = pos;
            velocity = (pos - start) / deltaTime;
            desiredVelocity = velocity;
        }
    }
}
