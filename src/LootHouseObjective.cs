using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Objective advanced for each house of the map that is searched; the house markers of the map
/// raise its target.
/// </summary>
public class LootHouseObjective : AbstractObjectiveDefinition
{
    private const string memoryKey = "housesLooted";

    private readonly List<LootableHouse> houses = new List<LootableHouse>();
    private LootableHouseSpawner spawner;

    public override float TrackedProgress => memory == null ? 0 : memory.RememberLong(memoryKey);

    protected override void startImpl()
    {
        // Houses are placed once the map's graph is scanned, which may end after the start.
        spawner = FindObjectOfType<LootableHouseSpawner>();
        if (spawner != null)
        {
            spawner.FinishedSpawning += trackHouses;
        }
        trackHouses();
        startScope(memoryKey);
    }

    private void trackHouses()
    {
        foreach (var house in FindObjectsOfType<LootableHouse>())
        {
            if (!houses.Contains(house) && house.GetComponentInParent<SpecialBuilding>() == null)
            {
                houses.Add(house);
                house.Looted += OnLooted;
            }
        }
    }

    private void OnLooted(ProgressLootable house)
    {
        if (!Active || Completed)
        {
            return;
        }
        advance(memoryKey);
    }

    protected override void cleanUpImpl()
    {
        if (spawner != null)
        {
            spawner.FinishedSpawning -= trackHouses;
        }
        foreach (var house in houses)
        {
            if (house != null)
            {
                house.Looted -= OnLooted;
            }
        }
        houses.Clear();
    }
}
