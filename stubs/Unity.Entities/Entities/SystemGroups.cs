// Unity.Entities stand-in: system groups that update their systems in attribute order (working replacement).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Unity.Entities
{
    public abstract partial class ComponentSystemGroup : ComponentSystem
    {
        private readonly List<ComponentSystemBase> systems = new List<ComponentSystemBase>();
        private bool sortNeeded;

        public void AddSystemToUpdateList(ComponentSystemBase system)
        {
            if (system != null && system != this && !systems.Contains(system))
            {
                systems.Add(system);
                sortNeeded = true;
            }
        }

        public virtual void SortSystems()
        {
            sortNeeded = false;
            var middle = new List<ComponentSystemBase>();
            foreach (var s in systems.OrderBy(s => s.GetType().FullName, StringComparer.Ordinal))
            {
                middle.Add(s);
            }
            systems.Clear();
            systems.AddRange(Ordered(middle));
        }

        private static List<ComponentSystemBase> Ordered(List<ComponentSystemBase> list)
        {
            var after = list.ToDictionary(s => s, s => new HashSet<ComponentSystemBase>());
            foreach (var s in list)
            {
                // Only UpdateAfter shapes the order, applied after an ordinal sort by full type
                // name. UpdateBefore attributes are never read, unlike Unity, whose group sort
                // honours both.
                foreach (var a in s.GetType().GetCustomAttributes<UpdateAfterAttribute>())
                {
                    foreach (var other in list.Where(o => o.GetType() == a.SystemType))
                    {
                        after[s].Add(other);
                    }
                }
            }
            var result = new List<ComponentSystemBase>();
            var remaining = new List<ComponentSystemBase>(list);
            while (remaining.Count > 0)
            {
                var next = remaining.FirstOrDefault(s => after[s].All(result.Contains));
                if (next == null)
                {
                    // A cycle is logged and broken by taking the first remaining system, where
                    // Unity throws instead.
                    Debug.LogWarning("Found a cycle in UpdateAfter attributes: " + string.Join(", ", remaining.Select(r => r.GetType().Name)));
                    next = remaining[0];
                }
                result.Add(next);
                remaining.Remove(next);
            }
            return result;
        }

        protected override void OnUpdate()
        {
            if (sortNeeded)
            {
                SortSystems();
            }
            foreach (var system in systems.ToList())
            {
                try
                {
                    system.Update();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public partial class InitializationSystemGroup : ComponentSystemGroup
    {
    }

    public partial class SimulationSystemGroup : ComponentSystemGroup
    {
    }

    public partial class PresentationSystemGroup : ComponentSystemGroup
    {
    }
}
