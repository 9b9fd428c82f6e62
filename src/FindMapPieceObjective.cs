/*
 * Objective advanced by the number of new map pieces found. It keeps the last known count as a
 * baseline, so each update contributes only its difference.
 */
using UnityEngine;

/// <summary>
/// Objective advanced for each map piece found.
/// </summary>
public class FindMapPieceObjective : AbstractObjectiveDefinition
{
    private const string memoryKey = "mapPieces";

    [SerializeField] private MapPieceManager mapPieceManager;

    private int pieces;

    public override float TrackedProgress => memory == null ? 0 : memory.RememberLong(memoryKey);

    protected override void startImpl()
    {
        pieces = mapPieceManager.CurrentPieces;
        mapPieceManager.OnPiecesUpdated += OnPiecesUpdated;
        startScope(memoryKey);
    }

    private void OnPiecesUpdated(int count)
    {
        // Example: a baseline of 2 and an update to 5 advance by 3; a drop to 1 only moves the
        // baseline to 1.
        int found = count - pieces;
        pieces = count;
        if (found <= 0 || !Active || Completed)
        {
            return;
        }
        advance(memoryKey, found);
    }

    protected override void cleanUpImpl()
    {
        mapPieceManager.OnPiecesUpdated -= OnPiecesUpdated;
    }
}
