/*
 * Sets each entity's OnScreen flag to whether its RendererBounds overlaps the main camera's view
 * rectangle. It runs after MoveBoundsSystem, so the bounds are centred on the entities' current
 * positions.
 */
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

[UpdateAfter(typeof(MoveBoundsSystem))]
[UpdateInGroup(typeof(PresentationSystemGroup))]
public class InScreenTaggingSystem : JobComponentSystem
{
    protected override JobHandle OnUpdate(JobHandle inputDeps)
    {
        var camBounds = new Bounds2D();
        var cam = Camera.main;
        // Without a main camera, all flags keep their previous values.
        if (cam == null) return inputDeps;
        var camPos = cam.transform.position;
        camPos.z = 0;
        var orthographicSize = cam.orthographicSize;
        // Half the visible width of an orthographic camera is half its height times the aspect
        // ratio. For example, a size of 5 at 1920x1080 gives 8.89, so the rectangle is 17.78 by
        // 10.
        var horizontalBound = orthographicSize * Screen.width / Screen.height;
        camBounds = new Bounds2D(new float2(camPos.x, camPos.y), new float2(horizontalBound * 2, orthographicSize * 2));

        return Entities
            .ForEach((ref OnScreen inScreen, in RendererBounds bounds) =>
            {
                inScreen.Value = camBounds.Intersects(bounds.Bounds);
            })
            .Schedule(inputDeps);
    }
}
