/*
 * Runs in the presentation group after on-screen tagging. Each update first completes pending
 * jobs, then collects the entities that qualify. It resolves each one's order with a per-frame
 * memo, so a parent shared by many children is computed once. It writes the order into the
 * component and into any sprite or particle renderer, then counts down forced updates. All work is
 * done on the main thread, and an empty job handle is returned.
 */
using System.Collections.Generic;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;
using Unity.Transforms;
using UnityEngine;

namespace Evrivik
{
    /// <summary>
    /// Gives every entity with a SpriteSortOrder a sorting order from its y position (lower on
    /// screen is drawn in front), adds a linked child's offset to its parent's order, and writes the
    /// order to the entity's renderer. Only entities on screen are sorted, plus those that still have
    /// ForceUpdatePSO tries left (-1: always).
    /// </summary>
    [UpdateAfter(typeof(InScreenTaggingSystem))]
    [UpdateInGroup(typeof(PresentationSystemGroup))]
    public class NewPerspectiveSortOrder : JobComponentSystem
    {
        public struct SpriteSortOrder : IComponentData
        {
            /// <summary>
            /// Rewritten on every update in which the entity qualifies.
            /// </summary>
            public int Value;
        }

        public struct SortOrderLinkTo : IComponentData
        {
            /// <summary>
            /// The entity whose resolved order this one builds on; sortOrderToAdd is added on top
            /// of it.
            /// </summary>
            public Entity parent;
            public int sortOrderToAdd;
        }

        public struct ForceUpdatePSO : IComponentData
        {
            /// <summary>
            /// A positive count gives that many forced updates. A negative count never counts down,
            /// so updates are forced forever. Zero forces nothing.
            /// </summary>
            public int Tries;
        }

        /// <summary>
        /// Sorting order steps per world unit of height, as AdjustLayerFromYPosition uses.
        /// </summary>
        public const float SortOrderPerUnit = 1000f;

        /// <summary>
        /// Bounds the recursion through link chains, including cycles. At this depth an entity
        /// falls back to its own height, without its offset.
        /// </summary>
        private const int maxLinkDepth = 16;

        private EntityQuery sortQuery;
        /// <summary>
        /// Cleared at the start of each update so that memoized orders never carry over between
        /// frames.
        /// </summary>
        private readonly Dictionary<Entity, int> ordersThisFrame = new Dictionary<Entity, int>();

        public static int SortOrderForHeight(float y)
        {
            // Scales and negates, so y = 2.5 gives -2500 and y = -1 gives 1000. The int cast
            // truncates toward zero, so y = 1.2345 gives -1234.
            return -(int)(y * SortOrderPerUnit);
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            sortQuery = GetEntityQuery(ComponentType.ReadWrite<SpriteSortOrder>());
        }

        protected override JobHandle OnUpdate(JobHandle inputDeps)
        {
            // Jobs must finish before the EntityManager is read and written on the main thread.
            inputDeps.Complete();
            EntityManager entityManager = EntityManager;
            NativeArray<Entity> entities = sortQuery.ToEntityArray(Allocator.Temp);
            ordersThisFrame.Clear();

            // Filtering is finished before any write, so removing ForceUpdatePSO later cannot
            // change which entities this pass handles.
            var toUpdate = new List<Entity>();
            for (int i = 0; i < entities.Length; i++)
            {
                Entity entity = entities[i];
                if (ShouldUpdate(entityManager, entity))
                {
                    toUpdate.Add(entity);
                }
            }

            foreach (Entity entity in toUpdate)
            {
                // Starts at depth 0, so each chain gets the full link budget.
                int order = ResolveOrder(entityManager, entity, 0);
                entityManager.SetComponentData(entity, new SpriteSortOrder { Value = order });
                ApplyToRenderer(entityManager, entity, order);
                // Runs after the order is applied, so this update counts as one of the forced
                // tries.
                CountDownForcedUpdate(entityManager, entity);
            }

            entities.Dispose();
            return default;
        }

        private static bool ShouldUpdate(EntityManager entityManager, Entity entity)
        {
            if (entityManager.HasComponent<ForceUpdatePSO>(entity) && entityManager.GetComponentData<ForceUpdatePSO>(entity).Tries != 0)
            {
                return true;
            }
            // Entities without an OnScreen component are always updated.
            return !entityManager.HasComponent<OnScreen>(entity) || entityManager.GetComponentData<OnScreen>(entity).Value;
        }

        /// <summary>
        /// A linked entity sorts relative to its parent; any other from its own height.
        /// </summary>
        private int ResolveOrder(EntityManager entityManager, Entity entity, int depth)
        {
            if (ordersThisFrame.TryGetValue(entity, out int known))
            {
                return known;
            }

            int order;
            if (depth < maxLinkDepth && entityManager.HasComponent<SortOrderLinkTo>(entity))
            {
                SortOrderLinkTo link = entityManager.GetComponentData<SortOrderLinkTo>(entity);
                // An off-screen parent still resolves from its current height, but its own
                // component and renderer are written only if it is in this frame's list.
                if (link.parent != Entity.Null && entityManager.Exists(link.parent) && entityManager.HasComponent<SpriteSortOrder>(link.parent))
                {
                    order = ResolveOrder(entityManager, link.parent, depth + 1) + link.sortOrderToAdd;
                }
                else
                {
                    // With a missing or dead parent, the offset applies to the entity's own
                    // height.
                    order = SortOrderForHeight(HeightOf(entityManager, entity)) + link.sortOrderToAdd;
                }
            }
            else
            {
                order = SortOrderForHeight(HeightOf(entityManager, entity));
            }

            ordersThisFrame[entity] = order;
            return order;
        }

        private static float HeightOf(EntityManager entityManager, Entity entity)
        {
            // Sources are checked in order: Transform, then RectTransform, then LocalToWorld.
            // Without any of them the height is 0, which sorts at order 0.
            if (entityManager.HasComponent<Transform>(entity))
            {
                Transform transform = entityManager.GetComponentObject<Transform>(entity);
                if (transform != null)
                {
                    return transform.position.y;
                }
            }
            if (entityManager.HasComponent<RectTransform>(entity))
            {
                RectTransform rectTransform = entityManager.GetComponentObject<RectTransform>(entity);
                if (rectTransform != null)
                {
                    return rectTransform.position.y;
                }
            }
            if (entityManager.HasComponent<LocalToWorld>(entity))
            {
                return entityManager.GetComponentData<LocalToWorld>(entity).Position.y;
            }
            return 0f;
        }

        private static void ApplyToRenderer(EntityManager entityManager, Entity entity, int order)
        {
            // Sprite and particle renderers receive the same order when both are present.
            if (entityManager.HasComponent<SpriteRenderer>(entity))
            {
                SpriteRenderer spriteRenderer = entityManager.GetComponentObject<SpriteRenderer>(entity);
                if (spriteRenderer != null)
                {
                    spriteRenderer.sortingOrder = order;
                }
            }
            if (entityManager.HasComponent<ParticleSystemRenderer>(entity))
            {
                ParticleSystemRenderer particleRenderer = entityManager.GetComponentObject<ParticleSystemRenderer>(entity);
                if (particleRenderer != null)
                {
                    particleRenderer.sortingOrder = order;
                }
            }
        }

        private static void CountDownForcedUpdate(EntityManager entityManager, Entity entity)
        {
            if (!entityManager.HasComponent<ForceUpdatePSO>(entity))
            {
                return;
            }
            int tries = entityManager.GetComponentData<ForceUpdatePSO>(entity).Tries;
            // Negative counts are left as they are, which keeps the forced update permanent.
            if (tries < 0)
            {
                return;
            }
            // A count of 1 is removed after this update. A count of 3 goes to 2, then 1, then is
            // removed, giving three forced updates in all.
            if (tries <= 1)
            {
                entityManager.RemoveComponent<ForceUpdatePSO>(entity);
            }
            else
            {
                entityManager.SetComponentData(entity, new ForceUpdatePSO { Tries = tries - 1 });
            }
        }
    }
}
