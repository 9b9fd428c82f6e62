// Unity.Entities stand-in: component type with access mode, used to build queries (working replacement).
using System;

namespace Unity.Entities
{
    public partial struct ComponentType : IEquatable<ComponentType>
    {
        public enum AccessMode
        {
            ReadWrite,
            ReadOnly,
            Exclude
        }

        private readonly Type type;

        public AccessMode AccessModeType;

        public ComponentType(Type type, AccessMode accessModeType = AccessMode.ReadWrite)
        {
            this.type = type;
            AccessModeType = accessModeType;
        }

        public Type GetManagedType() => type;

        public static ComponentType ReadWrite<T>() => new ComponentType(typeof(T));

        public static ComponentType ReadWrite(Type type) => new ComponentType(type);

        public static ComponentType ReadOnly<T>() => new ComponentType(typeof(T), AccessMode.ReadOnly);

        public static ComponentType ReadOnly(Type type) => new ComponentType(type, AccessMode.ReadOnly);

        public static implicit operator ComponentType(Type type) => new ComponentType(type);

        public bool Equals(ComponentType other) => type == other.type && AccessModeType == other.AccessModeType;

        public override bool Equals(object obj) => obj is ComponentType other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(type, AccessModeType);

        public static bool operator ==(ComponentType lhs, ComponentType rhs) => lhs.Equals(rhs);

        public static bool operator !=(ComponentType lhs, ComponentType rhs) => !lhs.Equals(rhs);

        public override string ToString() => type == null ? "None" : $"{type.Name} ({AccessModeType})";
    }
}
