// A* Pathfinding Project stand-in: IAstarAI, the common interface of the package's movement scripts (plain stand-in).
using System;
using UnityEngine;

namespace Pathfinding
{
    public partial interface IAstarAI
    {
        float radius { get; set; }

        float height { get; set; }

        float maxSpeed { get; set; }

        Vector3 position { get; }

        Quaternion rotation { get; set; }

        Vector3 velocity { get; }

        Vector3 desiredVelocity { get; }

        float remainingDistance { get; }

        bool reachedDestination { get; }

        bool reachedEndOfPath { get; }

        Vector3 destination { get; set; }

        bool canSearch { get; set; }

        bool canMove { get; set; }

        bool hasPath { get; }

        bool pathPending { get; }

        bool isStopped { get; set; }

        Vector3 steeringTarget { get; }

        Action onSearchPath { get; set; }

        /// <summary>
        /// The library's interface also declares movement hooks such as MovementUpdate and
        /// FinalizeMovement, which this stub lacks.
        /// </summary>
        void SearchPath();

        void SetPath(Path path);

        void Teleport(Vector3 newPosition, bool clearPath = true);

        void Move(Vector3 deltaPosition);
    }
}
