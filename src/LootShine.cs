using MapGeneration;
using UnityEngine;

/// <summary>
/// Sparkle on a building that still holds loot; it goes away when the house is searched, and the
/// map cleanup removes shines whose building has nothing to search.
/// </summary>
public class LootShine : MonoBehaviour
{
    /// <summary>
    /// Kept through the cleanup, e.g. for the hidden shines of a secret house.
    /// </summary>
    public bool dontDestroy;

    private ProgressLootable lootable;

    public ProgressLootable Lootable => lootable;

    public void AssignLootable(ProgressLootable newLootable)
    {
        if (lootable != null)
        {
            lootable.Looted -= OnLooted;
        }

        lootable = newLootable;
        if (lootable != null)
        {
            lootable.Looted += OnLooted;
        }
    }

    public void DestroyIfNotNeeded()
    {
        if (dontDestroy)
        {
            return;
        }

        if (lootable == null)
        {
            var composite = GetComponentInParent<CompositePrefab>();
            if (composite != null)
            {
                AssignLootable(composite.GetComponentInChildren<LootableHouse>(true));
            }
        }

        if (lootable == null || lootable.WasLootet || lootable.ContainedPrefabs == null || lootable.ContainedPrefabs.Length == 0)
        {
            Destroy(gameObject);
        }
    }

    private void OnLooted(ProgressLootable looted)
    {
        if (looted.Repeatable)
        {
            return;
        }

        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        if (lootable != null)
        {
            lootable.Looted -= OnLooted;
        }
    }
}
