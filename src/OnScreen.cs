/*
 * Entities component (IComponentData) holding one bool named Value.
 */
using Unity.Entities;

public struct OnScreen : IComponentData
{
	public bool Value;
}
