/*
 * Answers whether a given Vector3 position is valid.
 */
using UnityEngine;

public interface IPositionValidator
{
	bool ValidPosition(Vector3 pos);
}
