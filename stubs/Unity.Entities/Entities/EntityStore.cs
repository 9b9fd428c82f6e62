// Unity.Entities stand-in: the in-memory entity and component store behind an EntityManager (working replacement).
using System;
using System.Collections.Generic;

namespace Unity.Entities
{
    internal sealed class EntityStore
    {
        internal sealed class Slot
        {
            public int Version;
            public bool Alive;
            public readonly Dictionary<Type, object> Components = new Dictionary<Type, object>();
        }

        private readonly List<Slot> slots = new List<Slot>();
        private readonly Stack<int> freeIndices = new Stack<int>();
        private readonly Dictionary<Type, int> orderVersions = new Dictionary<Type, int>();

        public bool Disposed;

        public int Count { get; private set; }

        public Entity Create()
        {
            int index;
            if (freeIndices.Count > 0)
            {
                index = freeIndices.Pop();
            }
            else
            {
                index = slots.Count;
                slots.Add(new Slot());
            }
            var slot = slots[index];
            slot.Version++;
            slot.Alive = true;
            slot.Components.Clear();
            Count++;
            return new Entity { Index = index, Version = slot.Version };
        }

        public bool Exists(Entity entity)
        {
            return entity.Index >= 0 && entity.Index < slots.Count && slots[entity.Index].Alive && slots[entity.Index].Version == entity.Version;
        }

        public Slot Get(Entity entity)
        {
            if (!Exists(entity))
            {
                throw new ArgumentException($"{entity} does not exist.");
            }
            return slots[entity.Index];
        }

        public void Destroy(Entity entity)
        {
            var slot = Get(entity);
            foreach (var type in slot.Components.Keys)
            {
                Bump(type);
            }
            slot.Components.Clear();
            slot.Alive = false;
            freeIndices.Push(entity.Index);
            Count--;
        }

        public bool Has(Entity entity, Type type)
        {
            return Exists(entity) && slots[entity.Index].Components.ContainsKey(type);
        }

        public bool Add(Entity entity, Type type, object value)
        {
            var slot = Get(entity);
            if (slot.Components.ContainsKey(type))
            {
                return false;
            }
            slot.Components.Add(type, value);
            Bump(type);
            return true;
        }

        public bool Remove(Entity entity, Type type)
        {
            if (!Exists(entity))
            {
                return false;
            }
            if (!slots[entity.Index].Components.Remove(type))
            {
                return false;
            }
            Bump(type);
            return true;
        }

        public object GetValue(Entity entity, Type type)
        {
            if (!Get(entity).Components.TryGetValue(type, out var value))
            {
                throw new ArgumentException($"{entity} has no component of type {type.Name}.");
            }
            return value;
        }

        public void SetValue(Entity entity, Type type, object value)
        {
            var slot = Get(entity);
            if (!slot.Components.ContainsKey(type))
            {
                throw new ArgumentException($"{entity} has no component of type {type.Name}.");
            }
            slot.Components[type] = value;
        }

        public int OrderVersion(Type type)
        {
            return orderVersions.TryGetValue(type, out var v) ? v : 0;
        }

        private void Bump(Type type)
        {
            orderVersions[type] = OrderVersion(type) + 1;
        }

        /// <summary>
        /// Entities come out in slot-index order, unlike Unity, where query order follows archetype
        /// chunks; this order sets ToEntityArray order and entityInQueryIndex.
        /// </summary>
        public IEnumerable<Entity> Matching(IReadOnlyList<Type> all, IReadOnlyList<Type> none)
        {
            for (int i = 0; i < slots.Count; i++)
            {
                var slot = slots[i];
                if (!slot.Alive || !Matches(slot, all, none))
                {
                    continue;
                }
                yield return new Entity { Index = i, Version = slot.Version };
            }
        }

        public List<Entity> MatchingList(IReadOnlyList<Type> all, IReadOnlyList<Type> none)
        {
            return new List<Entity>(Matching(all, none));
        }

        public IEnumerable<Entity> All()
        {
            return Matching(Array.Empty<Type>(), Array.Empty<Type>());
        }

        private static bool Matches(Slot slot, IReadOnlyList<Type> all, IReadOnlyList<Type> none)
        {
            foreach (var t in all)
            {
                if (!slot.Components.ContainsKey(t))
                {
                    return false;
                }
            }
            if (none != null)
            {
                foreach (var t in none)
                {
                    if (slot.Components.ContainsKey(t))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
