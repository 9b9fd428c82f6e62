// Unity.Entities stand-in: EntityManager over the world's in-memory entity store (working replacement).
using System;

namespace Unity.Entities
{
    public partial struct EntityManager : IEquatable<EntityManager>
    {
        private readonly World world;

        internal EntityManager(World world)
        {
            this.world = world;
        }

        internal EntityStore Store
        {
            get
            {
                if (!IsCreated)
                {
                    throw new InvalidOperationException("The EntityManager has been destroyed or was never created.");
                }
                return world.Store;
            }
        }

        public bool IsCreated => world != null && world.IsCreated;

        public World World => world;

        /// <summary>
        /// Here Version is the number of live entities, so it drops when entities are destroyed and
        /// can repeat an earlier value, unlike Unity, whose version only increases.
        /// </summary>
        public int Version => IsCreated ? world.Store.Count : 0;

        public Entity CreateEntity()
        {
            return Store.Create();
        }

        public Entity CreateEntity(params ComponentType[] types)
        {
            var entity = Store.Create();
            foreach (var type in types)
            {
                AddComponent(entity, type);
            }
            return entity;
        }

        public void DestroyEntity(Entity entity)
        {
            Store.Destroy(entity);
        }

        public void DestroyEntity(EntityQuery query)
        {
            foreach (var entity in query.Entities())
            {
                Store.Destroy(entity);
            }
        }

        public bool Exists(Entity entity)
        {
            return IsCreated && world.Store.Exists(entity);
        }

        public bool AddComponent<T>(Entity entity)
        {
            return Store.Add(entity, typeof(T), default(T));
        }

        public bool AddComponent(Entity entity, ComponentType componentType)
        {
            var type = componentType.GetManagedType();
            object value = type.IsValueType ? Activator.CreateInstance(type) : null;
            return Store.Add(entity, type, value);
        }

        public void AddComponentData<T>(Entity entity, T componentData) where T : struct, IComponentData
        {
            Store.Add(entity, typeof(T), componentData);
            Store.SetValue(entity, typeof(T), componentData);
        }

        public void SetComponentData<T>(Entity entity, T componentData) where T : struct, IComponentData
        {
            Store.SetValue(entity, typeof(T), componentData);
        }

        public T GetComponentData<T>(Entity entity) where T : struct, IComponentData
        {
            return (T)Store.GetValue(entity, typeof(T));
        }

        public bool HasComponent<T>(Entity entity)
        {
            return IsCreated && world.Store.Has(entity, typeof(T));
        }

        public bool HasComponent(Entity entity, ComponentType componentType)
        {
            return IsCreated && world.Store.Has(entity, componentType.GetManagedType());
        }

        public bool RemoveComponent<T>(Entity entity)
        {
            return Store.Remove(entity, typeof(T));
        }

        public bool RemoveComponent(Entity entity, ComponentType componentType)
        {
            return Store.Remove(entity, componentType.GetManagedType());
        }

        public void AddComponentObject(Entity entity, object componentData)
        {
            if (componentData == null)
            {
                throw new ArgumentNullException(nameof(componentData));
            }
            var type = componentData.GetType();
            Store.Add(entity, type, componentData);
            Store.SetValue(entity, type, componentData);
        }

        public T GetComponentObject<T>(Entity entity)
        {
            return (T)Store.GetValue(entity, typeof(T));
        }

        public bool Equals(EntityManager other) => world == other.world;

        public override bool Equals(object obj) => obj is EntityManager other && Equals(other);

        public override int GetHashCode() => world == null ? 0 : world.GetHashCode();

        public static bool operator ==(EntityManager lhs, EntityManager rhs) => lhs.world == rhs.world;

        public static bool operator !=(EntityManager lhs, EntityManager rhs) => lhs.world != rhs.world;
    }
}
