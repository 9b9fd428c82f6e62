// Unity.Mathematics stand-in: the static maths library, real maths (working replacement).
#pragma warning disable CS8981
using System;

namespace Unity.Mathematics
{
    public static partial class math
    {
        public const float PI = 3.14159265358979323846f;

        public static float2 float2(float x, float y) => new float2(x, y);
        public static float2 float2(float v) => new float2(v);
        public static float3 float3(float x, float y, float z) => new float3(x, y, z);
        public static float3 float3(float2 xy, float z) => new float3(xy, z);
        public static float3 float3(float v) => new float3(v);
        public static quaternion quaternion(float x, float y, float z, float w) => new quaternion(x, y, z, w);
        public static quaternion quaternion(float4 value) => new quaternion(value);

        public static int min(int a, int b) => a < b ? a : b;
        /// <summary>
        /// When b is NaN this gives NaN, unlike Unity.Mathematics, whose float min drops a NaN
        /// second argument and returns a.
        /// </summary>
        public static float min(float a, float b) => a < b ? a : b;
        public static float2 min(float2 a, float2 b) => new float2(min(a.x, b.x), min(a.y, b.y));
        public static float3 min(float3 a, float3 b) => new float3(min(a.x, b.x), min(a.y, b.y), min(a.z, b.z));
        public static float4 min(float4 a, float4 b) => new float4(min(a.x, b.x), min(a.y, b.y), min(a.z, b.z), min(a.w, b.w));

        public static int max(int a, int b) => a > b ? a : b;
        /// <summary>
        /// When b is NaN this gives NaN, unlike Unity.Mathematics, whose float max drops a NaN
        /// second argument and returns a.
        /// </summary>
        public static float max(float a, float b) => a > b ? a : b;
        public static float2 max(float2 a, float2 b) => new float2(max(a.x, b.x), max(a.y, b.y));
        public static float3 max(float3 a, float3 b) => new float3(max(a.x, b.x), max(a.y, b.y), max(a.z, b.z));
        public static float4 max(float4 a, float4 b) => new float4(max(a.x, b.x), max(a.y, b.y), max(a.z, b.z), max(a.w, b.w));

        public static float abs(float x) => Math.Abs(x);

        public static int clamp(int x, int a, int b) => max(a, min(b, x));
        /// <summary>
        /// This is built on the min and max above, so clamp(NaN, 0, 1) gives NaN here, while
        /// Unity.Mathematics gives 1.
        /// </summary>
        public static float clamp(float x, float a, float b) => max(a, min(b, x));
        public static float2 clamp(float2 x, float2 a, float2 b) => max(a, min(b, x));
        public static float3 clamp(float3 x, float3 a, float3 b) => max(a, min(b, x));

        public static float lerp(float x, float y, float s) => x + s * (y - x);
        public static float2 lerp(float2 x, float2 y, float s) => x + s * (y - x);
        public static float3 lerp(float3 x, float3 y, float s) => x + s * (y - x);
        public static float4 lerp(float4 x, float4 y, float s) => x + s * (y - x);

        public static float sqrt(float x) => (float)Math.Sqrt(x);
        public static float rsqrt(float x) => 1f / sqrt(x);
        public static float pow(float x, float y) => (float)Math.Pow(x, y);
        public static float exp(float x) => (float)Math.Exp(x);
        public static float sign(float x) => x > 0f ? 1f : x < 0f ? -1f : 0f;
        public static float radians(float x) => x * (PI / 180f);
        public static float degrees(float x) => x * (180f / PI);

        public static float dot(float2 a, float2 b) => a.x * b.x + a.y * b.y;
        public static float dot(float3 a, float3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float dot(float4 a, float4 b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

        public static float lengthsq(float2 x) => dot(x, x);
        public static float lengthsq(float3 x) => dot(x, x);
        public static float lengthsq(float4 x) => dot(x, x);

        public static float length(float x) => abs(x);
        public static float length(float2 x) => sqrt(dot(x, x));
        public static float length(float3 x) => sqrt(dot(x, x));
        public static float length(float4 x) => sqrt(dot(x, x));

        public static float distancesq(float x, float y) => (y - x) * (y - x);
        public static float distancesq(float2 x, float2 y) => lengthsq(y - x);
        public static float distancesq(float3 x, float3 y) => lengthsq(y - x);
        public static float distancesq(float4 x, float4 y) => lengthsq(y - x);

        public static float distance(float x, float y) => abs(y - x);
        public static float distance(float2 x, float2 y) => length(y - x);
        public static float distance(float3 x, float3 y) => length(y - x);
        public static float distance(float4 x, float4 y) => length(y - x);

        public static float3 normalize(float3 x) => x * rsqrt(dot(x, x));
        public static float4 normalize(float4 x) => x * rsqrt(dot(x, x));

        public static float4 mul(float4x4 a, float4 b) => a.c0 * b.x + a.c1 * b.y + a.c2 * b.z + a.c3 * b.w;

        public static float3 transform(float4x4 a, float3 b) => mul(a, new float4(b, 1f)).xyz;
    }
}
