/*
 * Counts houses looted across runs under a stored stat and unlocks once the total reaches
 * housesNeeded. Each gameplay start collects the LootableHouse objects present and subscribes to
 * their Looted events, and every loot increments the persistent counter and checks.
 */
using UnityEngine;
public class PersistentLootHousesAchievement : AbstractGameplayAchievement
{
    [SerializeField]
    private string persistencySuffix = null;
    [SerializeField]
    private int housesNeeded = 0;
    private LootableHouse[] houses = null;
    /// <summary>
    /// -1 marks the value as not loaded; the HousesLooted getter reads the stat keyed by
    /// persistencySuffix, defaulting to 0, and the setter saves each change.
    /// </summary>
    private int housesLooted = -1;

    public int HousesLooted
    {
        get
        {
            if (housesLooted == -1)
            {
                housesLooted = RunRatingStatsFactory.Instance.LoadStat("housesLooted_" + persistencySuffix, 0);
            }
            return housesLooted;
        }
        set
        {
            housesLooted = value;
            RunRatingStatsFactory.Instance.SaveStat("housesLooted_" + persistencySuffix, housesLooted);
        }
    }

    protected override void Gameplaystarted()
    {
        Cleanup();
        houses = FindObjectsOfType<LootableHouse>();
        foreach (LootableHouse house in houses)
        {
            house.Looted += HouseLooted;
        }
    }
    protected override void Cleanup()
    {
        if(houses == null) { return; }
        foreach (LootableHouse house in houses)
        {
            if(house != null)
            {
                house.Looted -= HouseLooted;
            }
        }
    }

    private void HouseLooted(ProgressLootable lootable)
    {
        // The increment goes through the property, which loads before adding and saves afterwards.
        HousesLooted += 1;
        CheckAchievement();
    }

    public override void CheckAchievement()
    {
        if(housesLooted >= housesNeeded)
        {
            Unlocked = true;
        }
    }
}
