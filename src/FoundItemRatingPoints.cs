/*
 * Counts items the player adds to the configured inventories, skipping system adds. The count is
 * stored under a stat key built from persistencyId and scored in whole intervals.
 */
using UnityEngine;

[CreateAssetMenu(
     fileName = "FoundItemRatingPoints",
     menuName = "ScriptableObjects/RunRating/FoundItemRatingPoints",
     order = 10)]
public class FoundItemRatingPoints : AbstractRunRatingPoints
{
    [SerializeField] private int countInterval;

    [SerializeField] private Inventory[] inventoriesToTrack;

    [SerializeField] private string persistencyId;
    [SerializeField] private int pointsPerInterval;

    /// <summary>
    /// Integer division drops partial intervals: 7 items, interval 3 and 10 points gives 7/3 = 2,
    /// so 20. countInterval must be nonzero.
    /// </summary>
    public override int Value => Count / countInterval * pointsPerInterval;

    public override int Count => RunRatingStatsFactory.Instance.LoadStat(statPersistencyId);

    /// <summary>
    /// Distinct persistencyId values keep several assets' counts apart.
    /// </summary>
    private string statPersistencyId => "found_items_" + persistencyId;

    public override void StartTracking()
    {
        foreach (var inventory in inventoriesToTrack)
        {
            inventory.ItemAdded += OnItemAdded;
        }
    }

    private void OnItemAdded(IEquipable e, bool systemAdd)
    {
        if (systemAdd) return;
        RunRatingStatsFactory.Instance.SaveStat(statPersistencyId, Count + 1);
    }

    public override void StopTracking()
    {
        foreach (var inventory in inventoriesToTrack)
        {
            inventory.ItemAdded -= OnItemAdded;
        }
    }
}
