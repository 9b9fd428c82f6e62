/*
 * Unlocks once the MapPieceManager's piece count reaches needed. Enabling subscribes and applies
 * the current count at once, so pieces collected earlier are included, and each update replaces
 * the stored value instead of adding to it.
 */
using UnityEngine;
public class MapPiecesAchievement : AbstractAchievement
{
    [SerializeField]
    private MapPieceManager manager = null;
    [SerializeField]
    private int needed = 0;

    private int current = 0;

    protected override void OnEnable()
    {
        base.OnEnable();
        manager.OnPiecesUpdated += OnPiecesUpdated;
        OnPiecesUpdated(manager.CurrentPieces);
    }

    private void OnPiecesUpdated(int pieces)
    {
        current = pieces;
        CheckAchievement();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (manager != null)
        {
            manager.OnPiecesUpdated -= OnPiecesUpdated;
        }
    }

    public override void CheckAchievement()
    {
        if(current >= needed)
        {
            Unlocked = true;
        }
    }
}
