// A* Pathfinding Project stand-in: Int3, a node position in thousandths of a world unit (working replacement).
using System;
using UnityEngine;

namespace Pathfinding
{
    public partial struct Int3 : IEquatable<Int3>
    {
        public const int Precision = 1000;
        public const float FloatPrecision = 1000f;
        public const float PrecisionFactor = 0.001f;

        public int x;
        public int y;
        public int z;

        public Int3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Int3(Vector3 position)
        {
            x = (int)Math.Round(position.x * FloatPrecision);
            y = (int)Math.Round(position.y * FloatPrecision);
            z = (int)Math.Round(position.z * FloatPrecision);
        }

        public static Int3 zero => new Int3();

        public float magnitude => (float)Math.Sqrt((double)x * x + (double)y * y + (double)z * z);

        public static explicit operator Vector3(Int3 ob)
        {
            return new Vector3(ob.x * PrecisionFactor, ob.y * PrecisionFactor, ob.z * PrecisionFactor);
        }

        public static explicit operator Int3(Vector3 ob)
        {
            return new Int3(ob);
        }

        public static Int3 operator +(Int3 a, Int3 b) => new Int3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Int3 operator -(Int3 a, Int3 b) => new Int3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Int3 operator -(Int3 a) => new Int3(-a.x, -a.y, -a.z);

        public static Int3 operator *(Int3 a, int i) => new Int3(a.x * i, a.y * i, a.z * i);

        public static bool operator ==(Int3 a, Int3 b) => a.x == b.x && a.y == b.y && a.z == b.z;

        public static bool operator !=(Int3 a, Int3 b) => !(a == b);

        public bool Equals(Int3 other) => this == other;

        public override bool Equals(object obj) => obj is Int3 other && this == other;

        public override int GetHashCode() => x * 73856093 ^ y * 19349663 ^ z * 83492791;

        public override string ToString() => "( " + x + ", " + y + ", " + z + ")";
    }
}
