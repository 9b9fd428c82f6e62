using System;
using System.Collections.Generic;
using UnityEngine;

namespace MapGeneration
{
    /// <summary>
    /// What a map is generated from: tile size and scale, forced and first-pass clusters, and the
    /// banks of tile prefabs that fill the rest.
    /// </summary>
    [CreateAssetMenu(menuName = "Tile MapGen/Map Generation Setting")]
    public class TileMapGenSetting : ScriptableObject
    {
        /// <summary>
        /// Clusters drawn GenerationCount times, each with chanceToGenerateEach; required ones are
        /// backtracked until they all fit.
        /// </summary>
        [Serializable]
        public class FirstPass
        {
            public bool RequiredToPlace;
            public int GenerationCount = 1;
            [Range(0f, 1f)] public float chanceToGenerateEach = 1f;
            public FirstPassTile[] possibleTiles = new FirstPassTile[0];
        }

        [Serializable]
        public class TileBank
        {
            public List<TilePrefab> Tiles = new();
        }

        public Vector2 TileSize = Vector2.one;
        public float finalScale = 1f;
        public bool GenerateEdgeTiles;
        public bool CanHaveWeatherEffects = true;
        public List<TileMapGenerator.ForcedTile> forcedTiles = new();
        public List<FirstPass> firstPasses = new();

        /// <summary>
        /// Banks are tried in order; a later bank is only used when no prefab of an earlier one fits.
        /// </summary>
        public List<TileBank> tileBank = new();

        /// <summary>
        /// Used for the ring around the map; empty means tileBank.
        /// </summary>
        public List<TileBank> borderTileBank = new();

        /// <summary>
        /// A runtime copy whose lists can be extended for one map without touching the asset.
        /// </summary>
        public TileMapGenSetting CreateRuntimeCopy()
        {
            var copy = CreateInstance<TileMapGenSetting>();
            copy.name = name;
            copy.TileSize = TileSize;
            copy.finalScale = finalScale;
            copy.GenerateEdgeTiles = GenerateEdgeTiles;
            copy.CanHaveWeatherEffects = CanHaveWeatherEffects;
            copy.forcedTiles = new List<TileMapGenerator.ForcedTile>(forcedTiles);
            copy.firstPasses = new List<FirstPass>(firstPasses);
            copy.tileBank = new List<TileBank>(tileBank);
            copy.borderTileBank = new List<TileBank>(borderTileBank);
            return copy;
        }
    }
}
