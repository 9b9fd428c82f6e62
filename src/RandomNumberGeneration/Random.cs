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
        /// A float from minValue (inclusive) to maxValue (exclusive).
        /// </summary>
        public float Next(float minValue, float maxValue)
        {
            return minValue + (float)NextDouble() * (maxValue - minValue);
        }
    }
}
