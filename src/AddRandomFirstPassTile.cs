/*
 * Like the single-tile event, but the tile is picked from an array. The pick is deterministic for
 * a given run seed and wave number, and it happens 0.2 s after selection. The tile goes to the
 * selected mission only if that mission is an IFirstTileRequirementProvider.
 */
using System.Linq;
using DG.Tweening;
using RandomNumberGeneration;
using UnityEngine;

public class AddRandomFirstPassTile : AbstractGameEvent
{
    [SerializeField]
    private FirstPassTile[] tiles;

    public override bool SupportedByMapSize(Vector2 mapSize)
    {
        // The map must be strictly larger than every tile's minimum on both axes. For example, map
        // (10, 10) with a tile minimum of (10, 8) hits 10 <= 10, so the event is unsupported.
        return !tiles.Any(t => mapSize.x <= t.minMapSize.x || mapSize.y <= t.minMapSize.y);
    }

    public override void SelectEvent()
    {

        DOVirtual.DelayedCall(.2f, () =>
    {
        RAGameManager manager = RAGameManager.FindInstance();
        var scrollMission = manager.MissionManager.SelectedMission;


        // Seeding with the run seed plus the wave number makes the same run and wave always pick
        // the same tile.
        var rnd = new RandomNumberGeneration.Random(RunStateFactory.Instance.RandomGeneratorForRun.Seed + manager.WaveInfo.WaveNumber);
        
        FirstPassTile t = tiles[rnd.Next(0, tiles.Length)];
        
        
        var newTileRequirements = scrollMission as IFirstTileRequirementProvider;

        if (newTileRequirements == null)
            return;

        newTileRequirements.RequiredTiles.Add(t);
    });
    }

    public override void StartEvent()
    {

    }

    public override void CleanupEvent()
    {

    }
}
