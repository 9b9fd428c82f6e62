using System;
using UnityEngine;

namespace MapGeneration
{
    /// <summary>
    /// Definitions shared by the map generation settings; the generator component itself is the
    /// global TileMapGenerator.
    /// </summary>
    public static class TileMapGenerator
    {
        /// <summary>
        /// A cluster placed at a fixed grid cell before anything else, whatever lies there.
        /// </summary>
        [Serializable]
        public class ForcedTile
        {
            public FirstPassTile tilePrefab;
            public Vector2 origin;
        }
    }
}
