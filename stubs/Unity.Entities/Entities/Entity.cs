// Unity.Entities stand-in: the entity id (working replacement).
using System;

namespace Unity.Entities
{
    public partial struct Entity : IEquatable<Entity>, IComparable<Entity>
    {
        public int Index;
        public int Version;

        public static Entity Null => default;

        public static bool operator ==(Entity lhs, Entity rhs) => lhs.Index == rhs.Index && lhs.Version == rhs.Version;

        public static bool operator !=(Entity lhs, Entity rhs) => !(lhs == rhs);

        public bool Equals(Entity other) => this == other;

        public override bool Equals(object obj) => obj is Entity other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(Index, Version);

        public int CompareTo(Entity other) => Index - other.Index;

        public override string ToString() => this == Null ? "Entity.Null" : $"Entity({Index}:{Version})";
    }

    public interface IComponentData
    {
    }
}
