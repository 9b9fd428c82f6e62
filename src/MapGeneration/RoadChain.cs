using System.Collections.Generic;

namespace MapGeneration
{
    /// <summary>
    /// A contiguous group of tiles joined by road connections.
    /// </summary>
    public class RoadChain
    {
        public List<Tile> RoadTiles = new();

        public static RoadChain Empty => new RoadChain();
    }
}
