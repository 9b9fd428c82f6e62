// Unity.Mathematics stand-in: rotation quaternion with real maths (working replacement).
#pragma warning disable CS8981
using System;
using UnityEngine;

namespace Unity.Mathematics
{
    [Serializable]
    public partial struct quaternion : IEquatable<quaternion>
    {
        public float4 value;

        public static readonly quaternion identity = new quaternion(0f, 0f, 0f, 1f);

        public quaternion(float x, float y, float z, float w)
        {
            value = new float4(x, y, z, w);
        }

        public quaternion(float4 value)
        {
            this.value = value;
        }

        public quaternion(float4x4 m)
        {
            float3 u = math.normalize(m.c0.xyz);
            float3 v = math.normalize(m.c1.xyz);
            float3 w = math.normalize(m.c2.xyz);
            float trace = u.x + v.y + w.z;
            float4 q;
            if (trace > 0f)
            {
                float s = (float)Math.Sqrt(trace + 1f) * 2f;
                q = new float4((v.z - w.y) / s, (w.x - u.z) / s, (u.y - v.x) / s, 0.25f * s);
            }
            else if (u.x > v.y && u.x > w.z)
            {
                float s = (float)Math.Sqrt(1f + u.x - v.y - w.z) * 2f;
                q = new float4(0.25f * s, (v.x + u.y) / s, (w.x + u.z) / s, (v.z - w.y) / s);
            }
            else if (v.y > w.z)
            {
                float s = (float)Math.Sqrt(1f + v.y - u.x - w.z) * 2f;
                q = new float4((v.x + u.y) / s, 0.25f * s, (w.y + v.z) / s, (w.x - u.z) / s);
            }
            else
            {
                float s = (float)Math.Sqrt(1f + w.z - u.x - v.y) * 2f;
                q = new float4((w.x + u.z) / s, (w.y + v.z) / s, 0.25f * s, (u.y - v.x) / s);
            }
            value = math.normalize(q);
        }

        /// <summary>
        /// Angles are in radians, as in Unity.Mathematics, and are turned into degrees for
        /// Quaternion.Euler; unlike Unity.Mathematics, there is no rotation-order argument.
        /// </summary>
        public static quaternion Euler(float3 xyz)
        {
            return Quaternion.Euler(xyz.x * Mathf.Rad2Deg, xyz.y * Mathf.Rad2Deg, xyz.z * Mathf.Rad2Deg);
        }

        public static quaternion Euler(float x, float y, float z) => Euler(new float3(x, y, z));

        public static implicit operator quaternion(Quaternion q) => new quaternion(q.x, q.y, q.z, q.w);

        public static implicit operator Quaternion(quaternion q) => new Quaternion(q.value.x, q.value.y, q.value.z, q.value.w);

        public bool Equals(quaternion other) => value.Equals(other.value);

        public override bool Equals(object obj) => obj is quaternion other && Equals(other);

        public override int GetHashCode() => value.GetHashCode();

        public override string ToString() => $"quaternion({value.x}f, {value.y}f, {value.z}f, {value.w}f)";
    }
}
