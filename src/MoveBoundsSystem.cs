using Unity.Entities;
using Unity.Jobs;
using Unity.Transforms;

/// <summary>
/// Recenters renderer bounds on their entity's world position each frame.
/// </summary>
[UpdateInGroup(typeof(PresentationSystemGroup))]
public class MoveBoundsSystem : JobComponentSystem
{
    protected override JobHandle OnUpdate(JobHandle inputDeps)
    {
        return Entities
            .ForEach((ref RendererBounds bounds, in LocalToWorld localToWorld) =>
            {
                var camPos = localToWorld.Position;
                // Extents are kept as they are; only the centre follows the entity.
                bounds.Bounds = new Bounds2D(new Unity.Mathematics.float2(camPos.x, camPos.y), bounds.Bounds.size);
            })
            .Schedule(inputDeps);
    }
}
