using System.Collections.Generic;
using MapGeneration;
using UnityEngine;
using static MapGeneration.TileMapGenerator;

/// <summary>
/// Sets the tile map generator up for the map of a mission: its settings, its size and the tiles
/// the mission requires. Settings, size and tiles forced for one mission (tutorial, final wave)
/// are used for the next map only.
/// </summary>
public class AdjustMapToMission : MonoBehaviour
{
    [SerializeField] private TileMapGenSetting defaultSettings;
    [SerializeField] private Vector2Int defaultSize = new Vector2Int(5, 5);

    private TileMapGenSetting forcedSettings;
    private Vector2Int forcedSize;
    private readonly List<ForcedTile> forcedTiles = new();

    public void AddForcedTile(ForcedTile tile)
    {
        forcedTiles.Add(tile);
    }

    public void ForceTileMapSettings(TileMapGenSetting settings, Vector2Int size)
    {
        forcedSettings = settings;
        forcedSize = size;
    }

    /// <summary>
    /// Gives the generator a runtime copy of the settings with the forced and required tiles added,
    /// and the grid size, then forgets what was forced.
    /// </summary>
    public void AdjustGenerator(TileMapGenerator generator, IMapMission mission)
    {
        if (defaultSettings == null)
        {
            defaultSettings = generator.Settings;
        }

        var baseSettings = forcedSettings != null ? forcedSettings : defaultSettings;
        var settings = baseSettings.CreateRuntimeCopy();
        settings.forcedTiles.AddRange(forcedTiles);

        if (mission is IFirstTileRequirementProvider requirementProvider && requirementProvider.RequiredTiles != null)
        {
            foreach (var requiredTile in requirementProvider.RequiredTiles)
            {
                if (requiredTile == null)
                {
                    continue;
                }

                settings.firstPasses.Add(new TileMapGenSetting.FirstPass
                {
                    RequiredToPlace = true,
                    GenerationCount = 1,
                    chanceToGenerateEach = 1f,
                    possibleTiles = new[] { requiredTile }
                });
            }
        }

        var size = MapSizeFor(mission);
        generator.Settings = settings;
        generator.SetGridSize(size.x, size.y);

        forcedSettings = null;
        forcedSize = Vector2Int.zero;
        forcedTiles.Clear();
    }

    private Vector2Int MapSizeFor(IMapMission mission)
    {
        if (forcedSettings != null && forcedSize.x > 0 && forcedSize.y > 0)
        {
            return forcedSize;
        }

        if (mission == null)
        {
            return defaultSize;
        }

        var mapSettings = mission.MapSettings;
        if (mapSettings.sizeVector.x > 0 && mapSettings.sizeVector.y > 0)
        {
            return mapSettings.sizeVector;
        }

        return MapMissionGenerator.RandomMapVector(mapSettings.size, mapSettings.seed);
    }
}
