namespace RandomNumberGeneration
{
    /// <summary>
    /// The seeded generator of runs, maps and missions: the same seed gives the same sequence.
    /// </summary>
    public class Random : System.Random
    {
        public int Seed { get; }

        public Random() : this(System.Environment.TickCount & int.MaxValue)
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
        /// Declared here too so integer arguments keep choosing the integer overload over the
        /// float one below.
        /// </summary>
        public new int Next(int minValue, int maxValue)
        {
            return base.Next(minValue, maxValue);
        }

        /// <summary>
        /// A float in [minValue, maxValue), drawn from the same sequence as the integer overloads.
        /// </summary>
        public float Next(float minValue, float maxValue)
        {
            return minValue + (float)NextDouble() * (maxValue - minValue);
        }
    }
}
