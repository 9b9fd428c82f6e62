/*
 * Overrides the target search position and radius, with a priority.
 */
using UnityEngine;

public interface ITargetSearchParameterOverride
{
	Vector3 TargetSearchPosition { get; }

	float TargetSearchRadius { get; }

	float Priority { get; }
}
