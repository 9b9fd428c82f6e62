// Unity.Entities stand-in: a world holding an entity store and its systems (working replacement).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Unity.Entities
{
    public partial class World : IDisposable
    {
        private static readonly List<World> all = new List<World>();
        private readonly List<ComponentSystemBase> systems = new List<ComponentSystemBase>();

        internal readonly EntityStore Store = new EntityStore();

        public World(string name)
        {
            Name = name;
            all.Add(this);
        }

        public static World DefaultGameObjectInjectionWorld { get; set; }

        public static IReadOnlyList<World> All => all;

        public string Name { get; }

        public bool IsCreated => !Store.Disposed;

        public EntityManager EntityManager => new EntityManager(this);

        public IEnumerable<ComponentSystemBase> Systems => systems;

        public ComponentSystemBase CreateSystem(Type type)
        {
            var system = (ComponentSystemBase)Activator.CreateInstance(type, true);
            systems.Add(system);
            system.Create(this);
            return system;
        }

        public T GetOrCreateSystem<T>() where T : ComponentSystemBase
        {
            return (T)GetOrCreateSystem(typeof(T));
        }

        public ComponentSystemBase GetOrCreateSystem(Type type)
        {
            return GetExistingSystem(type) ?? CreateSystem(type);
        }

        public T GetExistingSystem<T>() where T : ComponentSystemBase
        {
            return (T)GetExistingSystem(typeof(T));
        }

        public ComponentSystemBase GetExistingSystem(Type type)
        {
            return systems.FirstOrDefault(s => s.GetType() == type);
        }

        public void Update()
        {
            if (!IsCreated)
            {
                return;
            }
            GetExistingSystem<InitializationSystemGroup>()?.Update();
            GetExistingSystem<SimulationSystemGroup>()?.Update();
            GetExistingSystem<PresentationSystemGroup>()?.Update();
        }

        public void Dispose()
        {
            if (!IsCreated)
            {
                return;
            }
            foreach (var system in systems.ToList())
            {
                try
                {
                    system.Destroy();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            systems.Clear();
            Store.Disposed = true;
            all.Remove(this);
            if (DefaultGameObjectInjectionWorld == this)
            {
                DefaultGameObjectInjectionWorld = null;
            }
        }

        public override string ToString() => Name;
    }
}
