/*
 * Weighted pool of droppable prefabs. Each prefab is repeated by its weight into a flat array, so
 * uniform picks from that array follow the weights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using Configuration;
using RoboRyanTron.SearchableEnum;
using UnityEngine;
using Random = System.Random;

[CreateAssetMenu(menuName = "RA/Dropable Item List")]
public class DropableItemsList : ScriptableObject {
    [SerializeField] private WeightedItem[] weightedItems;
    private GameObject[] weightedPrefabs;

    private void Awake() {
        layOutList();
    }

    private void layOutList() {
        // Weights are truncated to int: weight 2.7 gives two copies, and weights below 1 give
        // none.
        weightedPrefabs =
            weightedItems.SelectMany(l => Enumerable.Repeat(l.itemPrefab, (int)l.weight))
               .ToArray();
    }

    public GameObject RandomItem() {
        var dropableItems = getDropableItems();
        return dropableItems[UnityEngine.Random.Range(0, dropableItems.Length)];
    }


    private GameObject[] getDropableItems()  {
        if(weightedPrefabs == null || weightedPrefabs.Length == 0)
            layOutList();
        return weightedPrefabs
           .Where(r => {
                var dropable = r.GetComponent<ICanBeDropped>();
                // Prefabs without ICanBeDropped are always eligible; others only while
                // CanBeDropped holds, re-checked on every pick.
                return dropable == null || dropable.CanBeDropped;
            })
           .ToArray();
    }

    public GameObject RandomItem(RandomNumberGeneration.Random random) {
        var dropableItems = getDropableItems();
        return dropableItems[random.Next(0, dropableItems.Length)];
    }
}
