using System;
using System.Collections.Generic;
using RandomNumberGeneration;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class GenericDropList
{
    public float DropChance;
    public ItemSet[] ItemSet;
    public int DrawAmount;
    public bool DrawAllAtOnce;

    public GameObject[] DrawResult(RandomNumberGeneration.Random random = null)
    {
        List<ItemSet> itemWeigths = new List<ItemSet>();
        List<GameObject> result = new List<GameObject>();
        
        foreach (var itemSet in ItemSet)
        {
            //create "tickets" for our weighted lottery (bad prizes get more tickets, good prizes less)
            for (int i = itemSet.weight; i > 0; i--)
            {
                itemWeigths.Add(itemSet);
            }
        }
        
        // Without a generator the result cannot be reproduced.
        if(random == null) random = new RandomNumberGeneration.Random(UnityEngine.Random.Range(0, int.MaxValue));
        bool drawn = false;
        // Each of DrawAmount rolls succeeds with DropChance. With DrawAllAtOnce, after the first
        // success all the remaining rolls draw too, e.g. DrawAmount 3 failing on roll 1 gives 2
        // draws.
        for (int i = 0; i < DrawAmount; i++)
        {
            //skip this draw when the rng roll fails, unless an earlier success already drew everything at once
            if (!(drawn || (random.Next(0f, 1f) < DropChance))) continue;

            if (DrawAllAtOnce) drawn = true;
            // An empty weight list throws here once a roll succeeds.
            var selected = itemWeigths[random.Next(0, itemWeigths.Count)];
            result.AddRange(selected.itemPrefabs);
        }

        return result.ToArray();
    }
}
