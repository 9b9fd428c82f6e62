/*
 * Modifies a Transform and reports a bool result.
 */
using UnityEngine;

public interface ITransformModifier
{
	bool Modify(Transform transformToModify);
}
