/*
 * Copies the world positions of GameObject RectTransforms into the LocalToWorld matrices of their
 * linked entities. Each update runs two chained jobs. The first reads every transform's position
 * into a temporary array in parallel. The second writes each position into an entity's matrix with
 * identity rotation and unit scale, so any rotation or scale on the RectTransform is dropped. The
 * TransformAccessArray is rebuilt only when the component order version changes. The stash index
 * is matched to the entity index, so both jobs depend on the same groupQuery ordering.
 */
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.Jobs;
using Transform = UnityEngine.Transform;

[UpdateInGroup(typeof(TransformSystemGroup))]
public class CopyRectTransformLinkSystem : JobComponentSystem
{
    /// <summary>
    /// Starts at -1 so that the first update builds the transform array.
    /// </summary>
    private int version = -1;
    private EntityQuery groupQuery;
    private EntityQuery transformQuery;
    private TransformAccessArray transAccess;

    protected override void OnCreate()
    {
        base.OnCreate();

        this.transformQuery = GetEntityQuery(
            ComponentType.ReadOnly(typeof(RectTransform)),
            ComponentType.ReadOnly<CopyTransformFromGameObject>()
        );

        this.groupQuery = GetEntityQuery(
            typeof(RectTransform),
            ComponentType.ReadWrite<LocalToWorld>(),
            ComponentType.ReadOnly<CopyTransformFromGameObject>()
        );
    }

    protected override JobHandle OnUpdate(JobHandle inputDeps)
    {
        // The order version changes whenever entities with these components are added, removed or
        // reordered, so an unchanged value means the cached transforms still line up with the
        // query.
        var newVersion = this.transformQuery.GetCombinedComponentOrderVersion();
        if (newVersion != version)
        {
            var rectTransforms = this.groupQuery.ToComponentArray<RectTransform>();

            if (!this.transAccess.isCreated)
            {
                this.transAccess = new TransformAccessArray(rectTransforms);
            }
            else
            {
                // The capacity is set before SetTransforms so the existing native array can hold
                // the new number of transforms without being reallocated.
                this.transAccess.capacity = rectTransforms.Length;
                this.transAccess.SetTransforms(rectTransforms);
            }

            this.version = newVersion;
        }

        // transform stashing jobified
        var transformStashes = new NativeArray<TransformStash>(this.transAccess.length, Allocator.TempJob);
        var transformJob = new StashTransforms {transformStashes = transformStashes};
        var getTransforms = transformJob.Schedule(this.transAccess, inputDeps);
        var copyTransforms = new CopyTransforms {transformStashes = transformStashes};
        // Scheduled after the stash job so every position has been written before any entity reads
        // its slot.
        return copyTransforms.Schedule(this.groupQuery, getTransforms);
    }

    private struct TransformStash
    {
        public float3 position;
    }

    [BurstCompile]
    private struct StashTransforms : IJobParallelForTransform
    {
        public NativeArray<TransformStash> transformStashes;

        public void Execute(int index, TransformAccess transform)
        {
            transformStashes[index] = new TransformStash
            {
                position = transform.position,
            };
        }
    }

    [BurstCompile]
    private struct CopyTransforms : IJobForEachWithEntity<LocalToWorld>
    {
        [DeallocateOnJobCompletion]
        public NativeArray<TransformStash> transformStashes;

        public void Execute(Entity entity, int index, ref LocalToWorld localToWorld)
        {
            var stash = transformStashes[index];
            localToWorld = new LocalToWorld
            {
                Value = float4x4.TRS(
                    stash.position,
                    quaternion.identity,
                    new float3(1, 1, 1)
                ),
            };
        }
    }
}
