/*
 * Spawns at most one extra-quest sign each time the lootable house spawner reports it has
 * finished. Awake subscribes to two events: the map coordinator's resize event, which supplies the
 * bounds used to filter spawn points, and the house spawner's finish event, which starts each
 * spawn attempt. SpawnBillboard skips tutorial and final-wave runs and reseeds the per-wave
 * generator. It then gathers spawn points below the top padding and drops those whose upward ray
 * hits a lootable house. Finally one point is picked and spawnChance is rolled before a sign is
 * instantiated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using I2.Loc;
using UnityEngine;
using MapGeneration;
using RandomNumberGeneration;
using Sirenix.OdinInspector;

public class BillBoardSpawner : MonoBehaviour
{
    [SerializeField] private LootableSign[] lootableSigns;

    private MapGenerationCoordinator mapGeneration;
    private LootableHouseSpawner lootableHouseSpawner;
    private RandomNumberGeneration.Random randomForWave;

    /// <summary>
    /// Until MapResized fires, this is the default zero-sized Bounds, so the filter in
    /// findPossibleSpawnPoints keeps only points with y below -mapTopPadding.
    /// </summary>
    private Bounds mapBounds;
    [SerializeField] private float mapTopPadding = 10f;
    private List<BillBoardSpawnPoint> spawnPoints;

    [SerializeField] private LayerMask rayCheckMask;
    private const float rayOffset = 0.5f;
    private const float rayLength = 0.5f;
    private RAGameManager gameManager;

    [SerializeField]
    private float spawnChance;

    private void Awake()
    {
        gameManager = RAGameManager.FindInstance();
        mapGeneration = GameObjectSingleton<MapGenerationCoordinator>.Instance;
        // Both handlers are removed in OnDestroy; the null checks there cover a lookup that left a
        // field unset.
        mapGeneration.MapResized += OnMapResized;
        
        lootableHouseSpawner = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<LootableHouseSpawner>();
        lootableHouseSpawner.FinishedSpawning += SpawnBillboard;
    }

    private void OnDestroy()
    {
        if (mapGeneration != null)
            mapGeneration.MapResized -= OnMapResized;
        
        if (lootableHouseSpawner != null)
            lootableHouseSpawner.FinishedSpawning -= SpawnBillboard;
    }

    private void OnMapResized(Bounds _mapBounds)
    {
        mapBounds = _mapBounds;
    }

    private void SpawnBillboard()
    {
        if(GameObjectSingleton<TutorialManager>.Instance.Active)
            return;

        // The seed is drawn from the shared map generator before the final-wave check, so that
        // generator advances even on calls that spawn nothing.
        randomForWave = new RandomNumberGeneration.Random(MapGeneratorRandomInstance.Next(0, int.MaxValue));

        if (GameObjectSingleton<FinalWaveController>.Instance.FinalWaveActivated)
            return;

        findPossibleSpawnPoints();
        
        if (spawnPoints.Count == 0)
            return;
        
        RemoveSpawnsInFrontOfLootableHouses();
        TrySpawnBillBoard();
    }

    public event Action SpawnedBillBoard;

    private void TrySpawnBillBoard()
    {
        // A sign qualifies when its mission opens on or before the next wave; with WaveNumber 2,
        // signs with DayAvailableFrom up to 3 are kept.
        var extraQuests = lootableSigns.Where(t => t.ExtraMission.DayAvailableFrom <= gameManager.WaveInfo.WaveNumber + 1).ToArray();
        
        if (spawnPoints.Count == 0 || extraQuests.Length == 0)
            return;

        // The point is chosen with the shared map generator rather than randomForWave, and before
        // the chance roll, so a draw is consumed even when the roll then fails.
        Vector3 spawnPosition = spawnPoints[MapGeneratorRandomInstance.Next(0, spawnPoints.Count)].transform.position;
        
        // A roll at or above spawnChance aborts; with spawnChance 0.3, a roll of 0.25 spawns and a
        // roll of 0.3 does not.
        if (randomForWave.NextDouble() >= spawnChance)
            return;
        
        Instantiate(extraQuests[randomForWave.Next(0, extraQuests.Length)], spawnPosition, Quaternion.identity);
        // Raised only after a sign was actually instantiated.
        SpawnedBillBoard?.Invoke();
    }

    private void findPossibleSpawnPoints()
    {
        // Keeps points lying more than mapTopPadding below the map's top edge; with max.y 50 and
        // padding 10, a point at y 45 is dropped and one at y 39 stays.
        spawnPoints = FindObjectsOfType<BillBoardSpawnPoint>()
                      .Where(t => t.transform.position.y < mapBounds.max.y - mapTopPadding).ToList();
    }

    private void RemoveSpawnsInFrontOfLootableHouses()
    {
        List<BillBoardSpawnPoint> invalidSpawnPoints = new List<BillBoardSpawnPoint>();
        
        for (int i = 0; i < spawnPoints.Count; i++)
        {
            // The ray starts rayOffset above the point and runs rayLength upward, so it probes the
            // band from 0.5 to 1.0 units above each spawn point.
            RaycastHit2D hit = Physics2D.Raycast(spawnPoints[i].transform.position + Vector3.up * rayOffset, Vector3.up, rayLength, rayCheckMask);
            if (hit)
            {
                CompositePrefab composite = hit.collider.GetComponentInParent<CompositePrefab>();

                if (composite == null)
                    continue;

                // The search includes inactive children, so a house whose object is disabled still
                // marks the point invalid.
                LootableHouse house = composite.GetComponentInChildren<LootableHouse>(true);
                if (house == null)
                    continue;

                invalidSpawnPoints.Add(spawnPoints[i]);
            }
        }
        
        // Removal is collected first and done after the loop so the indices used during iteration
        // stay valid.
        spawnPoints.RemoveAll(t =>invalidSpawnPoints.Contains(t));
    }
}
