// Unity.Mathematics stand-in: three-component float vector with real maths (working replacement).
using System;
using UnityEngine;

namespace Unity.Mathematics
{
    [Serializable]
    public partial struct float3 : IEquatable<float3>
    {
        public float x;
        public float y;
        public float z;

        public float3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float3(float2 xy, float z)
        {
            x = xy.x;
            y = xy.y;
            this.z = z;
        }

        public float3(float v)
        {
            x = v;
            y = v;
            z = v;
        }

        public static float3 zero => default;

        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    default: throw new IndexOutOfRangeException();
                }
            }
            set
            {
                switch (index)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    case 2: z = value; break;
                    default: throw new IndexOutOfRangeException();
                }
            }
        }

        public static implicit operator float3(float v) => new float3(v);

        public static implicit operator float3(Vector3 v) => new float3(v.x, v.y, v.z);

        public static implicit operator Vector3(float3 v) => new Vector3(v.x, v.y, v.z);

        public static float3 operator +(float3 a, float3 b) => new float3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static float3 operator +(float3 a, float b) => new float3(a.x + b, a.y + b, a.z + b);

        public static float3 operator +(float a, float3 b) => new float3(a + b.x, a + b.y, a + b.z);

        public static float3 operator -(float3 a, float3 b) => new float3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static float3 operator -(float3 a, float b) => new float3(a.x - b, a.y - b, a.z - b);

        public static float3 operator -(float a, float3 b) => new float3(a - b.x, a - b.y, a - b.z);

        public static float3 operator -(float3 a) => new float3(-a.x, -a.y, -a.z);

        public static float3 operator *(float3 a, float3 b) => new float3(a.x * b.x, a.y * b.y, a.z * b.z);

        public static float3 operator *(float3 a, float b) => new float3(a.x * b, a.y * b, a.z * b);

        public static float3 operator *(float a, float3 b) => new float3(a * b.x, a * b.y, a * b.z);

        public static float3 operator /(float3 a, float3 b) => new float3(a.x / b.x, a.y / b.y, a.z / b.z);

        public static float3 operator /(float3 a, float b) => new float3(a.x / b, a.y / b, a.z / b);

        public static float3 operator /(float a, float3 b) => new float3(a / b.x, a / b.y, a / b.z);

        public bool Equals(float3 other) => x == other.x && y == other.y && z == other.z;

        public override bool Equals(object obj) => obj is float3 other && Equals(other);

        /// <summary>
        /// HashCode.Combine is seeded per process, so hashes differ between runs, unlike
        /// Unity.Mathematics, whose hash is the same on every run.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(x, y, z);

        public override string ToString() => $"float3({x}f, {y}f, {z}f)";
    }
}
