/*
 * Movement interpolation state: last float2 position, progress, amplification values and velocity.
 */
using Unity.Mathematics;

public struct MovementLerpStruct
{
	public float2 lastPosition;

	public float progress;

	public float amplification;

	public float actualAmplification;

	public float velocity;
}
