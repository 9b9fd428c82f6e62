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

    protected override string formatDescription(string input)
    {
        input = input.Replace("{{quantity}}", Quantity.ToString());
        input = input.Replace("{{scope}}", scopeString(scope));
        return input;
    }

    protected override void startImpl()
    {
        pieces = mapPieceManager.CurrentPieces;
        mapPieceManager.OnPiecesUpdated += OnPiecesUpdated;
        startScope(memoryKey);
    }

    private void OnPiecesUpdated(int count)
    {
        int found = count - pieces;
        pieces = count;
        if (found <= 0 || !Active || Completed)
        {
            return;
        }
        memory.Increase(memoryKey, found);
        if (Completed)
        {
            InjectCompleted();
        }
        notifiyAboutProgress();
    }

    protected override void cleanUpImpl()
    {
        mapPieceManager.OnPiecesUpdated -= OnPiecesUpdated;
    }
}
