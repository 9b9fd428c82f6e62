/*
 * Counts billboards looted across runs and unlocks once the stored total reaches targetAmount. On
 * enable it subscribes to the BillBoardSpawner, and each spawn releases the previous billboard and
 * hooks the LootableSign found in the scene. Each loot releases it, increments the persistent
 * counter and checks.
 */
using UnityEngine;
public class LootBillboardAchievement : AbstractAchievement
{
    [SerializeField]
    private int targetAmount = 0;
    [SerializeField]
    private string persistencySuffix = null;

    private BillBoardSpawner spawner = null;
    private LootableSign currentBillboard = null;

    /// <summary>
    /// -1 means not yet loaded; the getter fills it from the stored stat keyed by
    /// persistencySuffix, defaulting to 0, and the setter saves every change.
    /// </summary>
    private int currentAmount = -1;

    public int CurrentAmount
    {
        get
        {
            if (currentAmount == -1)
            {
                currentAmount = RunRatingStatsFactory.Instance.LoadStat("lootedBillboards_" + persistencySuffix, 0);
            }
            return currentAmount;
        }
        set
        {
            currentAmount = value;
            RunRatingStatsFactory.Instance.SaveStat("lootedBillboards_" + persistencySuffix, currentAmount);
        }
    }


    protected override void OnEnable()
    {
        base.OnEnable();
        spawner = FindObjectOfType<BillBoardSpawner>();
        spawner.SpawnedBillBoard += OnBillboardSpawned;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Unassign();
        if (spawner!=null)
        {
            spawner.SpawnedBillBoard -= OnBillboardSpawned;
        }
    }

    private void OnBillboardSpawned()
    {
        Unassign();
        currentBillboard = FindObjectOfType<LootableSign>();
        if (currentBillboard != null)
        {
            currentBillboard.Looted += OnBillboardLooted;
        }

    }

    private void OnBillboardLooted(ProgressLootable lootable)
    {
        // Unsubscribing first means one billboard adds at most one to the count even if Looted
        // fires again.
        Unassign();
        CurrentAmount += 1;
        CheckAchievement();
    }

    private void Unassign()
    {
        if(currentBillboard != null)
        {
            currentBillboard.Looted -= OnBillboardLooted;
        }
    }

    public override void CheckAchievement()
    {
        if(CurrentAmount >= targetAmount)
        {
            Unlocked = true;
        }
    }
}
