// Unity.Entities stand-in: creates the default world with every system found in the loaded assemblies and updates it each frame from the engine loop (working replacement).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Unity.Entities
{
    public static partial class DefaultWorldInitialization
    {
        private static readonly List<World> updatedWorlds = new List<World>();
        private static bool hooked;

        /// <summary>
        /// Unlike Unity, which places each root group in its own player-loop phase, this stub
        /// updates every registered world as a whole, once per frame, from an EngineLoop LateUpdate
        /// ticker.
        /// </summary>
        public static World Initialize(string defaultWorldName, bool editorWorld = false)
        {
            Hook();
            var world = new World(defaultWorldName);
            World.DefaultGameObjectInjectionWorld = world;
            AddSystemsToRootLevelSystemGroups(world, GetAllSystems());
            updatedWorlds.Add(world);
            return world;
        }

        public static void DefaultLazyEditModeInitialize()
        {
            var world = World.DefaultGameObjectInjectionWorld;
            if (world == null || !world.IsCreated)
            {
                Initialize("Default World", true);
            }
        }

        public static IReadOnlyList<Type> GetAllSystems()
        {
            var stubs = typeof(World).Assembly;
            var result = new List<Type>();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly != stubs && !assembly.GetReferencedAssemblies().Any(a => a.Name == stubs.GetName().Name))
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var type in types)
                {
                    // Unlike Unity, this filter does not check DisableAutoCreation or world-filter
                    // attributes, so every concrete ComponentSystemBase with a parameterless
                    // constructor, in an assembly that references the stubs, is created.
                    if (typeof(ComponentSystemBase).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters
                        && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    {
                        result.Add(type);
                    }
                }
            }
            return result.OrderBy(t => t.FullName, StringComparer.Ordinal).ToList();
        }

        public static void AddSystemsToRootLevelSystemGroups(World world, IEnumerable<Type> systemTypes)
        {
            world.GetOrCreateSystem<InitializationSystemGroup>();
            world.GetOrCreateSystem<SimulationSystemGroup>();
            world.GetOrCreateSystem<PresentationSystemGroup>();
            var created = new List<ComponentSystemBase>();
            foreach (var type in systemTypes)
            {
                try
                {
                    created.Add(world.GetOrCreateSystem(type));
                }
                catch (Exception e)
                {
                    Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e);
                }
            }
            foreach (var system in created)
            {
                var type = system.GetType();
                if (type == typeof(InitializationSystemGroup) || type == typeof(SimulationSystemGroup) || type == typeof(PresentationSystemGroup))
                {
                    continue;
                }
                var groups = type.GetCustomAttributes<UpdateInGroupAttribute>().Select(a => a.GroupType).ToList();
                if (groups.Count == 0)
                {
                    groups.Add(typeof(SimulationSystemGroup));
                }
                foreach (var groupType in groups)
                {
                    if (world.GetOrCreateSystem(groupType) is ComponentSystemGroup group)
                    {
                        group.AddSystemToUpdateList(system);
                    }
                }
            }
            foreach (var group in world.Systems.OfType<ComponentSystemGroup>().ToList())
            {
                group.SortSystems();
            }
        }

        private static void Hook()
        {
            if (hooked)
            {
                return;
            }
            hooked = true;
            EngineLoop.AddTicker(Tick, TickPhase.LateUpdate);
            EngineLoop.ResetHooks += () =>
            {
                foreach (var world in updatedWorlds.ToList())
                {
                    world.Dispose();
                }
                updatedWorlds.Clear();
            };
        }

        private static void Tick()
        {
            updatedWorlds.RemoveAll(w => !w.IsCreated);
            foreach (var world in updatedWorlds.ToList())
            {
                world.Update();
            }
        }
    }
}
