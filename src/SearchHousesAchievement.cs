/*
 * Unlocks when every LootableHouse present at gameplay start is looted within the same run.
 * Cleanup resets the counter and unsubscribes, and it runs at the start of each gameplay before
 * the houses are collected.
 */
using UnityEngine;
public class SearchHousesAchievement : AbstractGameplayAchievement
{
    private LootableHouse[] houses = null;
    private int housesLooted = 0;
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
        // The reset comes before the null check, so the count clears even before houses are first
        // collected.
        housesLooted= 0;
        if (houses == null) { return; }
        foreach (LootableHouse house in houses)
        {
            if (house != null)
            {
                house.Looted -= HouseLooted;
            }
        }
    }

    private void HouseLooted(ProgressLootable lootable)
    {
        housesLooted += 1;
        CheckAchievement();
    }

    public override void CheckAchievement()
    {
        if(housesLooted >= houses.Length)
        {
            Unlocked = true;
        }
    }
}
