/*
 * Places lootable houses on house sites once the map has loaded and its pathfinding graph has been
 * scanned, then raises FinishedSpawning. Start subscribes to the map coordinator: MapResized keeps
 * the bounds used for the bottom cut-off, and MapDoneLoading arms a one-shot GraphScanned handler
 * that calls SpawnHouses. SpawnHouses filters the candidate sites and sets a house count from the
 * mission's loot level. It then drops sites that another prefab blocks from below and fills random
 * remaining sites with weighted crate types. A secret house may then take one leftover site, and
 * all of these draws share one generator derived from the map seed.
 */
using MapGeneration;
using RandomNumberGeneration;
using System;
using System.Collections.Generic;
using System.Linq;
using ExtensionMethods;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = RandomNumberGeneration.Random;

public class LootableHouseSpawner : MonoBehaviour
{
    /// <summary>
    /// When true, the loot-level table is skipped and the cap becomes 1000, so in practice every
    /// valid site is filled.
    /// </summary>
    public bool MakeAllHousesLootable { get; set; }
    /// <summary>
    /// Optional min/max pair for an extra fraction of houses. It is read once per spawn and then
    /// replaced with a zeroed pair.
    /// </summary>
    public float[] AdditionalHouseMultiplierFactorMinMax { get; set; }
    private RAGameManager gamemanager;
    [SerializeField] private GameObject lootableHousePrefab;
    private MapGenerationCoordinator mapGen;

    /// <summary>
    /// Layers whose colliders count as blocking a site from below in the overlap check.
    /// </summary>
    [SerializeField] private LayerMask mask;
    [SerializeField] private WorldLootCrateSpecification secretCrateSpecification;
    [SerializeField] private GameObject secretLootableHousePrefab;
    /// <summary>
    /// World units above the bottom of mapBounds that a site's lowest edge must clear to stay a
    /// candidate.
    /// </summary>
    [SerializeField] private float mapBottomPadding = 2;
    /// <summary>
    /// Weighted pool for regular houses. determineTypeToSpawn needs at least one entry, because its
    /// fallback reads the last element.
    /// </summary>
    [SerializeField] private WorldLootCrateSpecification[] worldCrateTypes;

    /// <summary>
    /// Only set by MapResized. Until that event fires it stays at the default zero-sized bounds.
    /// </summary>
    private Bounds mapBounds;

    private void Start()
    {
        gamemanager = RAGameManager.FindInstance();
        mapGen = GameObjectSingleton<MapGenerationCoordinator>.Instance;

        mapGen.MapDoneLoading += OnMapDoneLoading;
        mapGen.MapResized += OnMapResized;
    }

    private void OnDestroy()
    {
        if (mapGen != null)
        {
            mapGen.MapDoneLoading -= OnMapDoneLoading;
            mapGen.MapResized -= OnMapResized;
        }
    }

    private void OnMapResized(Bounds _mapBounds) { mapBounds = _mapBounds; }

    /// <summary>
    /// Removing before adding keeps a single GraphScanned subscription even if the map loads more
    /// than once before a scan.
    /// </summary>
    private void OnMapDoneLoading()
    {
        GameObjectSingleton<GraphUpdateManager>.Instance.GraphScanned -= OnGraphScanned;
        GameObjectSingleton<GraphUpdateManager>.Instance.GraphScanned += OnGraphScanned;
    }

    private void OnGraphScanned()
    {
        // Unsubscribing first makes spawning happen once per map load, not on every later graph
        // rescan.
        GameObjectSingleton<GraphUpdateManager>.Instance.GraphScanned -= OnGraphScanned;

        SpawnHouses();
    }

    private void SpawnHouses()
    {
        // A separate generator seeded from the current map seed, so site picks, crate types and
        // the secret-house roll depend only on that seed.
        Random crateRandomGenerator = new Random(new Random(MapGeneratorRandomInstance.CurrentSeed).Next(0, int.MaxValue));
        var entryPoint = GameObjectSingleton<MapGenerationCoordinator>.Instance.SurvivorSpawnPoint;
        // Candidates must be reachable from the survivor spawn point, must not sit under a
        // BorderTileFlag, and must have their world bounds start above the map bottom plus
        // mapBottomPadding.
        List<DestroyIfNotFrontFacing> houseSpawnPoints = FindObjectsOfType<DestroyIfNotFrontFacing>()
                                                        .Where(t => t.transform.IsReachableFrom(entryPoint.position))
                                                        .Where(t => t.transform.GetComponentInParent<BorderTileFlag>() == null)
                                                        .Where(t => t.GetComponent<RectTransform>().GetWorldBounds().min.y > mapBounds.min.y + mapBottomPadding).ToList();
        // if tutorial is active only use sites with a marker!
        if (GameObjectSingleton<TutorialManager>.Instance.Active)
        {
            houseSpawnPoints = houseSpawnPoints.Where(t => TutorialHouseSpawnMarker.ContainsMarker(t.GetComponentInParent<CompositePrefab>().transform, false)).ToList();
        }

        if (houseSpawnPoints.Count == 0)
        {
            // Listeners are still notified when nothing can be placed, so they are never left
            // waiting.
            FinishedSpawning?.Invoke();
            return;
        }

        // Loot levels not listed in the switch leave the cap at 0, so only the rare doubling or
        // the secret house can add anything.
        int maxAmount = MakeAllHousesLootable ? 1000 : 0;
        IMapMission mission = gamemanager.MissionManager.SelectedMission as IMapMission;
        if (!MakeAllHousesLootable)
        {
            switch (mission.MapSettings.lootNiveu)
            {
                case MapLootNiveu.LOWEST:
                    maxAmount = 2;
                    break;
                case MapLootNiveu.LOW:
                    maxAmount = 3;
                    break;
                case MapLootNiveu.NORMAL:
                    maxAmount = 5;
                    break;
                case MapLootNiveu.GOOD:
                    maxAmount = 6;
                    break;
                case MapLootNiveu.EXTRAORDINARY:
                    maxAmount = 7;
                    break;
                default:
                    break;
            }
            // The factor raises the count, and the cast truncates: NORMAL gives 5, a drawn factor
            // of 0.5 gives (int)(5 × 1.5) = 7.
            if (AdditionalHouseMultiplierFactorMinMax != null && AdditionalHouseMultiplierFactorMinMax.Length == 2)
                maxAmount = (int)(maxAmount * (1 + crateRandomGenerator.Next(AdditionalHouseMultiplierFactorMinMax[0], AdditionalHouseMultiplierFactorMinMax[1])));
        }

        AdditionalHouseMultiplierFactorMinMax = new float[2];

        // Applies after the multiplier and also in the all-lootable case, for example 7 becomes
        // 14.
        if (mission.MapSettings.isRare) maxAmount *= 2;
        /// 埋め殺されないようにする
        List<DestroyIfNotFrontFacing> sitesNotToBeFilled = new List<DestroyIfNotFrontFacing>();
        // Probes a box centred one site-height below the site, 70 % of the house width wide and
        // half a site-height tall. With a height of 2 and a width of 10, that is a 7 × 1 box 2
        // units down. Only sites where no collider belongs to a different CompositePrefab survive.
        foreach (var site in houseSpawnPoints)
        {
            var houseComp = site.GetComponentInParent<CompositePrefab>();
            var houseRectSize = houseComp.GetComponent<RectTransform>().GetWorldRect().width;
            var siteRectHeight = site.GetComponent<RectTransform>().GetWorldRect().height;
            var count = Physics2D.OverlapBoxAll(site.transform.position - Vector3.up * siteRectHeight,
                new Vector2(houseRectSize * 0.7f, siteRectHeight / 2f), 0f, mask)
                .Select(c => c.GetComponentInParent<CompositePrefab>())
                .Count(c => c != null &&
                            houseComp != c.GetComponentInParent<CompositePrefab>());
            if (count == 0) sitesNotToBeFilled.Add(site);
        }

        houseSpawnPoints = sitesNotToBeFilled;
        // Each chosen site is removed afterwards, so no site gets two houses, and the loop stops
        // early once sites run out.
        for (int i = 0; i < maxAmount; i++)
        {
            if (houseSpawnPoints.Count == 0)
            {
                break;
            }
            int spawnPointIndex = crateRandomGenerator.Next(0, houseSpawnPoints.Count);
            GameObject houseGO = Instantiate(lootableHousePrefab, houseSpawnPoints[spawnPointIndex].transform);
            houseGO.transform.localPosition = Vector3.zero;
            LootableHouse lootableHouse = houseGO.GetComponent<LootableHouse>();
            // Runs even in the tutorial, so the random sequence advances the same way in both
            // modes.
            WorldLootCrateSpecification crateType = determineTypeToSpawn(crateRandomGenerator);
            if (GameObjectSingleton<TutorialManager>.Instance.Active)
            {
                // The tutorial marker's forced prefabs replace any rolled loot for that house.
                lootableHouse.ContainedPrefabs = lootableHouse.GetComponentInParent<TutorialHouseSpawnMarker>().ForcedPrefabs;
            }
            else
            {
                crateType.SetupLootable(lootableHouse, crateRandomGenerator);
            }
            houseSpawnPoints.RemoveAt(spawnPointIndex);
        }
        // Only sites left unfilled by the regular houses can receive the secret house.
        spawnSecretLootableHouse(houseSpawnPoints, crateRandomGenerator);

        FinishedSpawning?.Invoke();
    }

    private void spawnSecretLootableHouse(List<DestroyIfNotFrontFacing> houseSpawnPoints, Random houseSeedGenerator)
    {
        if (houseSpawnPoints.Count == 0)
        {
            return;
        }

        // Continues with a 35 % chance; otherwise no secret house is placed.
        if (houseSeedGenerator.NextDouble() >= 0.35f)
        {
            return;
        }

        int spawnPointIndex = houseSeedGenerator.Next(0, houseSpawnPoints.Count);
        GameObject houseGO = Instantiate(secretLootableHousePrefab, houseSpawnPoints[spawnPointIndex].transform);
        houseGO.transform.localPosition = Vector3.zero;
        // Searches children, inactive ones included, because the LootableHouse is not on the
        // prefab root.
        LootableHouse lootableHouse = houseGO.GetComponentInChildren<LootableHouse>(true);
        SecretLootable secret = houseGO.GetComponent<SecretLootable>();
        secretCrateSpecification.SetupLootable(lootableHouse, houseSeedGenerator);
        // Called after the crate specification has filled the house's loot.
        secret.Setup();
        houseSpawnPoints.RemoveAt(spawnPointIndex);
    }

    public event Action FinishedSpawning;

    /// <summary>
    /// Roulette-wheel pick weighted by SpawnChance. With weights 1 and 3 the sum is 4, and a draw
    /// of 2.5 fails against 1, leaves 1.5 and then selects the second type. Sorting does not change
    /// the odds.
    /// </summary>
    private WorldLootCrateSpecification determineTypeToSpawn(Random randomGenerator)
    {
        WorldLootCrateSpecification[] sortedCrateTypes = worldCrateTypes.OrderBy(w => w.SpawnChance).ToArray();
        float sumOfSpawnWeights = sortedCrateTypes.Sum(w => w.SpawnChance);

        double valueToCheck = randomGenerator.NextDouble() * sumOfSpawnWeights;
        WorldLootCrateSpecification typeToSpawn = sortedCrateTypes[sortedCrateTypes.Length - 1]; // Failsafe, should never be needed.
        foreach (WorldLootCrateSpecification worldCrateType in sortedCrateTypes)
        {
            float currentSpawnWeight = worldCrateType.SpawnChance;
            if (valueToCheck < currentSpawnWeight)
            {
                typeToSpawn = worldCrateType;
                break;
            }
            valueToCheck -= currentSpawnWeight;
        }

        return typeToSpawn;
    }
}
