/*
 * Fills a ProgressLootable's contained prefabs once in Awake and then removes the component. As
 * with house loot, a rare-mission check and an optional ILootModifier run first, and the modifier
 * may replace LootAmount. calculateContainedPrefabs then makes LootAmount weighted picks from
 * possibleWeightedLoot.
 */
using RandomNumberGeneration;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
///     Add it to a <see cref="ProgressLootable" /> to take control of the contained loot
/// </summary>
public class ManualProgressLootableContent : MonoBehaviour
{
    [SerializeField] private int lootAmount;
    public int LootAmount { get => lootAmount; set => lootAmount = value; }

    [SerializeField] private WeightedLoot[] possibleWeightedLoot;

    private void Awake()
    {
        var lootableHouse = GetComponent<ProgressLootable>();
        var modifier = GetComponent<ILootModifier>();

        if (lootableHouse != null)
        {
            var rareModifier = GetComponent<RareMissionModifier>();
            if (rareModifier != null)
            {
                rareModifier.CheckRareModification();
            }

            if (modifier != null)
            {
                LootAmount = modifier.ModifyLoot();
            }

            var containedPrefabs = calculateContainedPrefabs(possibleWeightedLoot);
            lootableHouse.ContainedPrefabs = containedPrefabs.ToArray();
        }
        // Runs whether or not a ProgressLootable was found, so this setup never repeats.
        Destroy(this);
    }

    private List<GameObject> calculateContainedPrefabs(WeightedLoot[] possibleWeightedLoot)
    {
        var result = new List<GameObject>();

        // Each round picks one entry and adds its Amount copies, so the result holds the sum of
        // the picked amounts rather than LootAmount items.
        for (int i = 0; i < LootAmount; i++)
        {
            WeightedLoot[] sortedWeightedLootTypes = possibleWeightedLoot.OrderBy(w => w.Weight).ToArray();
            int sumOfSpawnWeights = sortedWeightedLootTypes.Sum(w => w.Weight);

            // The draw is scaled by the total weight. With weights 2 and 6 the sum is 8, and a
            // scaled value of 5 fails against 2, leaves 3 and then picks the second entry.
            double valueToCheck = MapGeneration.MapGeneratorRandomInstance.Next() * sumOfSpawnWeights;
            var lootToSpawn = sortedWeightedLootTypes[sortedWeightedLootTypes.Length - 1]; // Failsafe, should never be needed.
            foreach (WeightedLoot weightedLoot in sortedWeightedLootTypes)
            {
                int currentSpawnWeight = weightedLoot.Weight;
                if (valueToCheck < currentSpawnWeight)
                {
                    lootToSpawn = weightedLoot;
                    break;
                }
                valueToCheck -= currentSpawnWeight;
            }

            // An Amount of zero or less adds nothing for this round.
            for (int j = 0; j < lootToSpawn.Amount; j++)
            {
                result.Add(lootToSpawn.Prefab);
            }
        }

        return result;
    }
}
