// Unity.Entities stand-in: a query over the entities holding a set of component types (working replacement).
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;

namespace Unity.Entities
{
    public partial class EntityQuery : IDisposable
    {
        private readonly World world;
        private readonly List<Type> all = new List<Type>();
        private readonly List<Type> none = new List<Type>();

        internal EntityQuery(World world, IEnumerable<ComponentType> componentTypes)
        {
            this.world = world;
            foreach (var ct in componentTypes)
            {
                var list = ct.AccessModeType == ComponentType.AccessMode.Exclude ? none : all;
                if (!list.Contains(ct.GetManagedType()))
                {
                    list.Add(ct.GetManagedType());
                }
            }
        }

        internal IReadOnlyList<Type> RequiredTypes => all;

        internal IReadOnlyList<Type> ExcludedTypes => none;

        internal World World => world;

        internal List<Entity> Entities()
        {
            if (world == null || !world.IsCreated)
            {
                return new List<Entity>();
            }
            return world.Store.MatchingList(all, none);
        }

        internal List<Entity> Entities(IEnumerable<Type> extra)
        {
            if (world == null || !world.IsCreated)
            {
                return new List<Entity>();
            }
            return world.Store.MatchingList(all.Concat(extra).Distinct().ToList(), none);
        }

        public int GetCombinedComponentOrderVersion()
        {
            if (world == null || !world.IsCreated)
            {
                return 0;
            }
            int version = 0;
            foreach (var type in all)
            {
                version += world.Store.OrderVersion(type);
            }
            return version;
        }

        public NativeArray<Entity> ToEntityArray(Allocator allocator)
        {
            return new NativeArray<Entity>(Entities().ToArray(), allocator);
        }

        public NativeArray<T> ToComponentDataArray<T>(Allocator allocator) where T : struct, IComponentData
        {
            return new NativeArray<T>(Entities().Select(e => (T)world.Store.GetValue(e, typeof(T))).ToArray(), allocator);
        }

        /// <summary>
        /// Unity throws when the array length differs from the entity count; here only the indexer
        /// checks, so a shorter array throws partway and a longer one has its extra elements
        /// ignored.
        /// </summary>
        public void CopyFromComponentDataArray<T>(NativeArray<T> componentDataArray) where T : struct, IComponentData
        {
            var entities = Entities();
            for (int i = 0; i < entities.Count; i++)
            {
                world.Store.SetValue(entities[i], typeof(T), componentDataArray[i]);
            }
        }

        public T[] ToComponentArray<T>() where T : UnityEngine.Component
        {
            return Entities().Select(e => (T)world.Store.GetValue(e, typeof(T))).ToArray();
        }

        /// <summary>
        /// Empty here: unlike Unity, disposing does not destroy the query, which stays usable
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
