/*
 * Entities component that stores a Bounds2D named Bounds.
 */
using Unity.Entities;

public struct RendererBounds : IComponentData
{
	public Bounds2D Bounds;
}
