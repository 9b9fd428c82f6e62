// Unity engine stand-in: Random (working replacement, backed by System.Random).
using System;

namespace UnityEngine
{
    public static partial class Random
    {
        private static readonly object RngLock = new object();
        private static System.Random rng = new System.Random();

        /// <summary>
        /// InitState builds a new System.Random from the seed, so the same seed repeats its
        /// sequence here but gives different numbers than Unity's own generator.
        /// </summary>
        public static void InitState(int seed)
        {
            lock (RngLock)
            {
                rng = new System.Random(seed);
            }
        }

        private static int NextBits23()
        {
            lock (RngLock)
            {
                return rng.Next(0, 0x800000);
            }
        }

        public static float value => NextBits23() / 8388607f;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            lock (RngLock)
            {
                if (minInclusive < maxExclusive)
                {
                    return (int)(minInclusive + rng.NextInt64((long)maxExclusive - minInclusive));
                }
                return (int)(minInclusive - rng.NextInt64((long)minInclusive - maxExclusive));
            }
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float theta = Range(0f, Mathf.PI * 2f);
                float radius = Mathf.Sqrt(value);
                return new Vector2(radius * Mathf.Cos(theta), radius * Mathf.Sin(theta));
            }
        }
    }
}
