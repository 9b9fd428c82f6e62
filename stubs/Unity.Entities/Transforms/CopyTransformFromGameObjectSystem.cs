// Unity.Transforms stand-in: the built-in system that copies a GameObject's Transform into LocalToWorld (working replacement).
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

namespace Unity.Transforms
{
    [UpdateInGroup(typeof(TransformSystemGroup))]
    public partial class CopyTransformFromGameObjectSystem : JobComponentSystem
    {
        private EntityQuery query;

        protected override void OnCreate()
        {
            query = GetEntityQuery(
                ComponentType.ReadOnly(typeof(Transform)),
                ComponentType.ReadWrite<LocalToWorld>(),
                ComponentType.ReadOnly<CopyTransformFromGameObject>());
        }

        /// <summary>
        /// The copy runs at once on the calling thread and inputDeps comes back unchanged, whereas
        /// Unity schedules jobs for it.
        /// </summary>
        protected override JobHandle OnUpdate(JobHandle inputDeps)
        {
            var transforms = query.ToComponentArray<Transform>();
            var values = query.ToComponentDataArray<LocalToWorld>(Unity.Collections.Allocator.TempJob);
            for (int i = 0; i < transforms.Length; i++)
            {
                var t = transforms[i];
                if (t == null)
                {
                    continue;
                }
                values[i] = new LocalToWorld { Value = float4x4.TRS(t.position, t.rotation, t.lossyScale) };
            }
            query.CopyFromComponentDataArray(values);
            values.Dispose();
            return inputDeps;
        }
    }
}
