/*
 * When selected, this event waits 0.2 s and then adds its configured tile to the selected
 * mission's required tiles. Nothing is added if that mission does not implement
 * IFirstTileRequirementProvider. Starting and cleaning up do nothing.
 */
using DG.Tweening;
using UnityEngine;

public class AddFirstPassTileEvent : AbstractGameEvent
{
    [SerializeField] private FirstPassTile tile;

    /// <summary>
    /// Both axes must reach the tile's minimum. For example, a (12, 8) map with a (10, 10) minimum
    /// is rejected.
    /// </summary>
    public override bool SupportedByMapSize(Vector2 mapSize) => mapSize.x >= tile.minMapSize.x && mapSize.y >= tile.minMapSize.y;
    public override void SelectEvent()
    {
        DOVirtual.DelayedCall(.2f, () =>
        {
            var mission = RAGameManager.FindInstance().MissionManager.SelectedMission as IFirstTileRequirementProvider;
            if (mission == null)
                return;


            mission.RequiredTiles.Add(tile);
        });
    }

    public override void StartEvent()
    {

    }

    public override void CleanupEvent()
    {

    }
}
