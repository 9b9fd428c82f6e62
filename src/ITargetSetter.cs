/*
 * Sets a Vector3 target.
 */
using UnityEngine;

public interface ITargetSetter
{
	void SetTarget(Vector3 target);
}
