using System;
using System.Collections.Generic;
using System.Linq;
using MapGeneration;
using UnityEngine;

/// <summary>
/// When a wave starts, decides for every searchable container on the map whether it holds loot and
/// what, then reports the containers that got loot.
/// </summary>
public class SearchableContainerManager : MonoBehaviour
{
    [SerializeField] private DropableItemsList itemList;
    [SerializeField] [Range(0f, 1f)] private float fillChance = 0.5f;
    [SerializeField] private int minItems = 1;
    [SerializeField] private int maxItems = 2;

    private RAGameManager gameManager;

    public event Action<HashSet<SearchableContainer>> ItemsDistributed;

    private void Start()
    {
        gameManager = RAGameManager.FindInstance();
        if (gameManager != null)
        {
            gameManager.WaveStarted += OnWaveStarted;
        }
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.WaveStarted -= OnWaveStarted;
        }
    }

    private void OnWaveStarted(int wave)
    {
        DistributeItems();
    }

    public HashSet<SearchableContainer> DistributeItems()
    {
        // Seeded from the map seed and sorted by place, so the same map always fills the same cars.
        var random = new RandomNumberGeneration.Random(MapGeneratorRandomInstance.CurrentSeed + 4099);
        var containers = FindObjectsOfType<SearchableContainer>()
            .Where(c => !c.IsFilled && !c.WasLootet)
            .OrderBy(c => c.transform.position.x)
            .ThenBy(c => c.transform.position.y)
            .ToArray();

        var filled = new HashSet<SearchableContainer>();
        foreach (var container in containers)
        {
            // Contents set on the container itself are kept.
            var contents = new List<GameObject>(container.ContainedPrefabs ?? new GameObject[0]);
            if (contents.Count == 0 && itemList != null && random.NextDouble() < fillChance)
            {
                int count = random.Next(minItems, Mathf.Max(minItems, maxItems) + 1);
                for (int i = 0; i < count; i++)
                {
                    contents.Add(itemList.RandomItem(random));
                }
            }

            container.Fill(contents.ToArray());
            if (contents.Count > 0)
            {
                filled.Add(container);
            }
        }

        ItemsDistributed?.Invoke(filled);
        return filled;
    }
}
