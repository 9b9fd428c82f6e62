/*
 * Places currency loot on the current map through the pool and removes what is still lying there
 * when the map coordinator reports cleanup. For each item a prefab is picked at random. Up to
 * attemptsPerItem sample points inside the map bounds are snapped to the nearest pathfinding
 * position, and the first one far enough from the survivor spawn and reachable from it is kept.
 * Items with no valid spot are skipped, so fewer than the requested amount may appear.
 */
using System.Collections.Generic;
using MapGeneration;
using UnityEngine;

/// <summary>
/// Scatters loot over the current map: random walkable spots reachable from the survivor spawn
/// and away from it, drawn from the map's random stream. What is still lying there when the map
/// is cleaned up goes back to the pool.
/// </summary>
public class MapLootDistributionManager : MonoBehaviour
{
    [SerializeField] private float minDistanceToSurvivorSpawn = 6f;
    [SerializeField] private int attemptsPerItem = 10;

    private MapGenerationCoordinator mapGen;
    private readonly List<AbstractCurrencyLoot> spawnedItems = new();

    private void Start()
    {
        mapGen = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MapGenerationCoordinator>();
        if (mapGen != null)
        {
            mapGen.MapCleanedUp += RemoveSpawnedItems;
        }
    }

    private void OnDestroy()
    {
        if (mapGen != null)
        {
            mapGen.MapCleanedUp -= RemoveSpawnedItems;
        }
    }

    public void SpawnItemsRandomly(int amount, AbstractCurrencyLoot[] possibleItems)
    {
        // Spawning does nothing before Start has found the coordinator, or while no map exists.
        if (mapGen == null || !mapGen.HasMap || possibleItems == null || possibleItems.Length == 0)
        {
            return;
        }

        for (int i = 0; i < amount; i++)
        {
            var prefab = possibleItems[MapGeneratorRandomInstance.Next(0, possibleItems.Length)];
            if (prefab == null || !TryFindSpawnPosition(out var position))
            {
                continue;
            }

            // Placement is passed as the request callback rather than set after the instance is
            // returned.
            var instance = GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(prefab.transform,
                t => t.SetPositionAndRotation(position, Quaternion.identity));
            var loot = instance.GetComponent<AbstractCurrencyLoot>();
            if (loot != null)
            {
                spawnedItems.Add(loot);
            }
        }
    }

    private bool TryFindSpawnPosition(out Vector3 position)
    {
        var bounds = mapGen.MapBounds;
        var spawn = mapGen.SurvivorSpawnPoint.position;
        for (int attempt = 0; attempt < attemptsPerItem; attempt++)
        {
            var point = new Vector3(MapGeneratorRandomInstance.Next(bounds.min.x, bounds.max.x),
                MapGeneratorRandomInstance.Next(bounds.min.y, bounds.max.y), 0f);
            position = PathfindingHelper.ClosestPosition(point);
            // Distance is measured in the xy plane, since the Vector2 conversion drops z.
            if (Vector2.Distance(position, spawn) < minDistanceToSurvivorSpawn)
            {
                continue;
            }

            if (!position.IsReachableFrom(spawn))
            {
                continue;
            }

            return true;
        }

        position = default;
        return false;
    }

    private void RemoveSpawnedItems()
    {
        foreach (var item in spawnedItems)
        {
            // Items already inactive or already looted are not returned; the list is cleared
            // either way.
            if (item != null && item.gameObject.activeSelf && !item.WasLootet)
            {
                GameObjectSingleton<DDPoolFactory>.Instance.Pool.ReturnInstance(item.transform);
            }
        }

        spawnedItems.Clear();
    }
}
