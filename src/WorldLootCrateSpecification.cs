/*
 * Asset describing a world loot crate: its spawn chance, its sprites and how it is filled.
 * SetupLootable draws regular items first and then rare items, all from the caller's random
 * generator, and assigns the combined list to the lootable's ContainedPrefabs.
 */
using System.Collections.Generic;
using UnityEngine;

using RandomNumberGeneration;
using Random = RandomNumberGeneration.Random;


[CreateAssetMenu(menuName="RA/World Crate Spec")]
public class WorldLootCrateSpecification : ScriptableObject
{
    
    [SerializeField] private float additionalRareItemChance = 0.3f;
    [SerializeField] private int additionalRareItems = 1;
    
    [SerializeField] private int maxRandomItems = 15;
    [SerializeField] private int minRandomItems = 10;

    [SerializeField] private int minRareItems = 1;
    
    [SerializeField] private Sprite closedSprite;
    [SerializeField] private Sprite openedSprite;

    [SerializeField] private DropableItemsList rareList;
    [SerializeField] private DropableItemsList regularList;

    [SerializeField] private float spawnChance;

    [SerializeField] private string forcedProbabiltyString;
    [SerializeField] private bool multiplyNormalLootWithLootLevel;

    public float SpawnChance
    {
        get { return spawnChance; }
    }

    public void SetupLootable(ProgressLootable lootable, Random random)
    {
        List<GameObject> containedList = new List<GameObject>();
        addNormalStuff(containedList, random);
        addRareStuff(containedList, random);
        lootable.ContainedPrefabs = containedList.ToArray();
    }

    private void addRareStuff(List<GameObject> containedList, Random random)
    {
        // The rare count starts at minRareItems and grows by one for each extra roll that passes.
        // With a minimum of 1 and one extra roll at 0.3, a crate holds 1 rare item 70% of the time
        // and 2 rare items 30% of the time. Null draws are skipped, so fewer items may be added.
        int randomRareCount = minRareItems;
        for (int i = 0; i < additionalRareItems; i++)
        {
            if (random.NextDouble() < additionalRareItemChance)
            {
                randomRareCount++;
            }
        }

        for (int i = 0; i < randomRareCount; i++)
        {
            GameObject rare = rareList.RandomItem(random);
            if(rare != null)
            {
                containedList.Add(rare);
            }
        }
    }

    private void addNormalStuff(List<GameObject> containedList, Random random)
    {
        // The count is drawn with minRandomItems as the lower argument and maxRandomItems + 1 as
        // the upper one.
        int randomCount = random.Next(minRandomItems, maxRandomItems +1);

        if (multiplyNormalLootWithLootLevel)
        {
            // This requires the selected mission to be an IMapMission, because no default loot
            // level is applied here.
            IMapMission mission = RAGameManager.FindInstance().MissionManager.SelectedMission as IMapMission;
            // The loot level's numeric value divided by 5 is added and the total truncated: 12
            // items at a loot level value of 10 become 14.
            randomCount = (int)(randomCount + ((int)mission.MapSettings.lootNiveu / 5f));
        }
        for (int i = 0; i < randomCount; i++)
        {
            containedList.Add(regularList.RandomItem(random));
        }
    }
}
