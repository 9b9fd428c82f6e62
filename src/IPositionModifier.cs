/*
 * Adjusts a position before it goes through a validity check.
 */
using UnityEngine;

public interface IPositionModifier
{
	Vector3 ModifyPositionBeforeValidCheck(Vector3 pos);
}
