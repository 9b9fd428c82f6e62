namespace RandomNumberGeneration
{
    /// <summary>
    /// The seeded generator of runs, maps and missions: the same seed gives the same sequence.
    /// </summary>
    public class Random : System.Random
    {
        public int Seed { get; }

        public Random() : this(UnityEngine.Random.Range(0, int.MaxValue))
        {
        }

        public Random(int seed) : base(seed)
        {
            Seed = seed;
        }

        public Random(long seed) : this(unchecked((int)seed))
        {
        }

        /// <summary>
        /// Declared here too, so that int arguments still pick it beside the float overload.
        /// </summary>
        public new int Next(int minValue, int maxValue)
        {
            return base.Next(minValue, maxValue);
        }

        /// <summary>
        /// A float in [minValue, maxValue).
        /// </summary>
        public float Next(float minValue, float maxValue)
        {
            return minValue + (float)NextDouble() * (maxValue - minValue);
        }
    }
}
