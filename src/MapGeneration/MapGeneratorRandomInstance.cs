using Random = RandomNumberGeneration.Random;

namespace MapGeneration
{
    /// <summary>
    /// The random stream of the current map, seeded with the mission's seed before generation, so
    /// the same mission gives the same map and the same placements on it.
    /// </summary>
    public static class MapGeneratorRandomInstance
    {
        private static System.Random random = new Random(0);

        public static int CurrentSeed { get; private set; }

        public static void InitState(int seed)
        {
            CurrentSeed = seed;
            random = new Random(seed);
        }

        /// <summary>
        /// An int from min (inclusive) to max (exclusive).
        /// </summary>
        public static int Next(int min, int max)
        {
            return random.Next(min, max);
        }

        /// <summary>
        /// A float from min to max.
        /// </summary>
        public static float Next(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }

        /// <summary>
        /// A double from 0 (inclusive) to 1 (exclusive).
        /// </summary>
        public static double Next()
        {
            return random.NextDouble();
        }
    }
}
