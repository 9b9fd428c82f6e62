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
    }
}
