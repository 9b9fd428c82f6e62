// Unity.Mathematics stand-in: column-major 4x4 float matrix with real maths (working replacement).
using System;
using UnityEngine;

namespace Unity.Mathematics
{
    [Serializable]
    public partial struct float4x4 : IEquatable<float4x4>
    {
        public float4 c0;
        public float4 c1;
        public float4 c2;
        public float4 c3;

        public static readonly float4x4 identity = new float4x4(
            new float4(1f, 0f, 0f, 0f),
            new float4(0f, 1f, 0f, 0f),
            new float4(0f, 0f, 1f, 0f),
            new float4(0f, 0f, 0f, 1f));

        public float4x4(float4 c0, float4 c1, float4 c2, float4 c3)
        {
            this.c0 = c0;
            this.c1 = c1;
            this.c2 = c2;
            this.c3 = c3;
        }

        public float4x4(quaternion rotation, float3 translation)
        {
            float4 q = rotation.value;
            float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z;
            float xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
            float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
            c0 = new float4(1f - 2f * (yy + zz), 2f * (xy + wz), 2f * (xz - wy), 0f);
            c1 = new float4(2f * (xy - wz), 1f - 2f * (xx + zz), 2f * (yz + wx), 0f);
            c2 = new float4(2f * (xz + wy), 2f * (yz - wx), 1f - 2f * (xx + yy), 0f);
            c3 = new float4(translation, 1f);
        }

        public static float4x4 TRS(float3 translation, quaternion rotation, float3 scale)
        {
            var r = new float4x4(rotation, translation);
            return new float4x4(r.c0 * scale.x, r.c1 * scale.y, r.c2 * scale.z, r.c3);
        }

        public static float4x4 Translate(float3 vector) => new float4x4(quaternion.identity, vector);

        public static float4x4 Scale(float3 s) => new float4x4(
            new float4(s.x, 0f, 0f, 0f),
            new float4(0f, s.y, 0f, 0f),
            new float4(0f, 0f, s.z, 0f),
            new float4(0f, 0f, 0f, 1f));

        public static implicit operator float4x4(Matrix4x4 m) => new float4x4(m.GetColumn(0), m.GetColumn(1), m.GetColumn(2), m.GetColumn(3));

        public static implicit operator Matrix4x4(float4x4 m) => new Matrix4x4(m.c0, m.c1, m.c2, m.c3);

        public bool Equals(float4x4 other) => c0.Equals(other.c0) && c1.Equals(other.c1) && c2.Equals(other.c2) && c3.Equals(other.c3);

        public override bool Equals(object obj) => obj is float4x4 other && Equals(other);

        /// <summary>
        /// HashCode.Combine is seeded per process, so hashes differ between runs, unlike
        /// Unity.Mathematics, whose hash is the same on every run.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(c0, c1, c2, c3);

        /// <summary>
        /// Prints the four columns as float4 values, unlike Unity.Mathematics, which lists all
        /// sixteen elements row by row.
        /// </summary>
        public override string ToString() => $"float4x4({c0}, {c1}, {c2}, {c3})";
    }
}
