/*
 * Spawns loot crates at CrateSpawnPoint markers when a wave starts, if a crate was requested for
 * that wave. It skips the final wave and spawns a second crate on rare maps. Each crate's type
 * follows the map's loot level, and each is set up with a per-wave random. Used markers are
 * removed, and markers within 10 units of the truck spawn are never used.
 */
using System;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using Random = System.Random;

public class LootCrateSpawner : AbstractTruckDistanceBasedSpawner {
    [SerializeField] private LootableCrate cratePrefab;
    private RAGameManager gameManager;
    [SerializeField] private WorldLootCrateSpecification[] worldCrateTypes;
    private RandomNumberGeneration.Random randomForWave;
    private CrateSpawnPoint[] spawnPoints;
    public event Action<LootableCrate> SpawnedCrate;
    public bool SpawnCrateThisWave { get; set; }

    public float SpawnChance { get; set; } = 1f;

    #region Monobehaviour

    protected override void Awake() {
        base.Awake();
        gameManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<RAGameManager>();
        gameManager.WaveStarted += SpawnSpecialItemsForWave;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        gameManager.WaveStarted -= SpawnSpecialItemsForWave;
    }
    #endregion

    private void SpawnSpecialItemsForWave(int wave) {
        if (!SpawnCrateThisWave) return;
        // The request is consumed at once, so each request yields at most one wave's crates.
        SpawnCrateThisWave = false;
        randomForWave = new RandomNumberGeneration.Random(MapGeneration.MapGeneratorRandomInstance.Next(0, int.MaxValue));

        // The wave random is reseeded before this check, so the map generator's random advances
        // even on the final wave.
        if (GameObjectSingleton<FinalWaveController>.Instance.FinalWaveActivated) return;

        var count = 1;

        if (
            gameManager.MissionManager.SelectedMission is IMapMission mapMission
            &&
            mapMission.MapSettings.isRare
        )
            count += 1;


        for (var i = 0; i < count; i++) {
            if (i == 0) findPossibleSpawnPoints();
            // Spawn points are searched once per wave; points used in earlier passes are dropped from the list.
            if (spawnPoints.Length == 0) return;
            CrateSpawnPoint selectedSpawn = null;

            var priorityPoints = spawnPoints.Where(t => t.Priority).ToArray();
            // Priority points, when present, are the only candidates.
            if (priorityPoints.Length == 0) selectedSpawn = spawnPoints[MapGeneration.MapGeneratorRandomInstance.Next(0, spawnPoints.Length)];
            else selectedSpawn = priorityPoints[MapGeneration.MapGeneratorRandomInstance.Next(0, priorityPoints.Length)];

            var spawnPosition = selectedSpawn.transform.position;
            // The point is consumed before the chance roll, so a failed roll still removes it.
            useSpawnPoint(selectedSpawn);
            // A failed roll ends the whole wave's spawning, not only this crate; the default
            // SpawnChance of 1 is meant to let every roll pass.
            if (randomForWave.NextDouble() >= SpawnChance) return;


            SpawnRandomCrateAtPosition(spawnPosition);
        }
    }

    private void useSpawnPoint(CrateSpawnPoint spawnPoint) {
        spawnPoints = spawnPoints.Where(s => s != spawnPoint).ToArray();
        Destroy(spawnPoint);
    }

    public LootableCrate SpawnRandomCrateAtPosition(Vector3 spawnPosition) {
        // A crate dropped outside a crate wave (a crate zombie's) draws its wave's random first.
        if (randomForWave == null)
            randomForWave = new RandomNumberGeneration.Random(MapGeneration.MapGeneratorRandomInstance.Next(0, int.MaxValue));
        var typeToSpawn = determineTypeToSpawn();
        return SpawnCrateOfType(spawnPosition, typeToSpawn);
    }

    private WorldLootCrateSpecification determineTypeToSpawn() {
        var mission = gameManager.MissionManager.SelectedMission as IMapMission;
        // Requires at least five crate types, indexed in this order: LOW 0, LOWEST 1, NORMAL 2,
        // GOOD 3, EXTRAORDINARY 4; unknown values fall back to index 0.
        switch (mission.MapSettings.lootNiveu) {
            case MapLootNiveu.LOW:
                return worldCrateTypes[0];
            case MapLootNiveu.LOWEST:
                return worldCrateTypes[1];
            case MapLootNiveu.NORMAL:
                return worldCrateTypes[2];
            case MapLootNiveu.GOOD:
                return worldCrateTypes[3];
            case MapLootNiveu.EXTRAORDINARY:
                return worldCrateTypes[4];
            default:
                return worldCrateTypes[0];
        }
    }

    private LootableCrate SpawnCrateOfType(Vector3 spawnPosition, WorldLootCrateSpecification typeToSpawn) {
        var newCrate = Instantiate(cratePrefab, spawnPosition, Quaternion.identity);
        typeToSpawn.SetupLootable(newCrate, randomForWave);
        SpawnedCrate?.Invoke(newCrate);
        return newCrate;
    }

    #region LootTrigger

    public LootableCrate SpawnRandomCrateAroundPosition(Vector3 around, float radius) {
        // Takes the first remaining point within radius in array order, not the nearest.
        var spawn = spawnPoints.FirstOrDefault(s => Vector3.Distance(s.transform.position, around) <= radius);
        if (spawn == null) return null;
        var crate = SpawnRandomCrateAtPosition(spawn.transform.position);
        useSpawnPoint(spawn);
        return crate;
    }
    #endregion

    private void findPossibleSpawnPoints() {
        spawnPoints = FindObjectsOfType<CrateSpawnPoint>();
        // Relies on truckSpawn from the base class, so the survivor spawn must be determined
        // before the first crate wave.
        spawnPoints = spawnPoints.Where(s => Vector2.Distance(s.transform.position, truckSpawn.position) > 10).ToArray();
    }
}
