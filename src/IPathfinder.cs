/*
 * Pathfinding agent contract: enabled state, movement and speed, destination, repath control,
 * end-of-path flag and steering target.
 */
using UnityEngine;

public interface IPathfinder
{
	bool enabled { get; set; }

	bool CanMove { get; set; }

	float MaxSpeed { get; set; }

	void ForceRepath();

	Vector3 destination { get; set; }

	float RepathRate { get; set; }

	bool ReachedEndOfPath { get; }

	Vector3 steeringTarget { get; }
}
