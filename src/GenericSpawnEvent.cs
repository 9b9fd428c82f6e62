using System;
using UnityEngine;
using Random = RandomNumberGeneration.Random;

/// <summary>
/// Spawns enemies (a boss, a pack) picked from its prefabs at a zombie spawner's spawn point. The
/// picks follow the run seed, so the first spawn of a run can be shown beforehand.
/// </summary>
[CreateAssetMenu(menuName = "RA/Events/Generic Spawn Event")]
public class GenericSpawnEvent : AbstractGameEvent
{
    [SerializeField]
    private Transform[] possibleSpawns;

    [SerializeField]
    private int amount = 1;

    /// <summary>
    /// Levels above the level of the current threat.
    /// </summary>
    [SerializeField]
    private int levelBonus = 1;

    [SerializeField]
    private float spawnRadius = 1f;

    private Random spawnRandom;
    private int spawnRandomSeed;

    /// <summary>
    /// The spawner whose spawn points are used; without one a spawner of the scene is used.
    /// </summary>
    public ProgressBasedZombieSpawner ForcedSpawner { get; set; }

    public event Action<IDamagable> SpawnedDamagable;

    public Transform GetFirstSpawn() => GetFirstSpawnFromSeed(RunStateFactory.Instance.RandomGeneratorForRun.Seed);

    public Transform GetFirstSpawnFromSeed(int seed) => pickSpawn(new Random(seed));

    private Transform pickSpawn(Random random) => possibleSpawns[random.Next(0, possibleSpawns.Length)];

    public override void StartEvent()
    {
        Active = true;
        var seed = RunStateFactory.Instance.RandomGeneratorForRun.Seed;
        // One sequence per run, so the first pick is the one GetFirstSpawn shows.
        if (spawnRandom == null || spawnRandomSeed != seed)
        {
            spawnRandom = new Random(seed);
            spawnRandomSeed = seed;
        }

        var spawnPosition = findSpawnPosition();
        for (var i = 0; i < amount; i++)
        {
            spawn(pickSpawn(spawnRandom), spawnPosition);
        }
    }

    public override void CleanupEvent()
    {
        Active = false;
    }

    private Vector3 findSpawnPosition()
    {
        var spawner = ForcedSpawner != null ? ForcedSpawner : FindObjectOfType<ProgressBasedZombieSpawner>();
        if (spawner == null)
            return Vector3.zero;

        var spawnPoints = spawner.SpawnPoints;
        if (spawnPoints == null || spawnPoints.Length == 0)
            return spawner.transform.position;

        var spawnPoint = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)];
        return spawnPoint != null ? spawnPoint.position : spawner.transform.position;
    }

    private void spawn(Transform prefab, Vector3 position)
    {
        var instance = GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(prefab, out IDamagable damagable);
        instance.SetPositionAndRotation(position + (Vector3)UnityEngine.Random.insideUnitCircle * spawnRadius, Quaternion.identity);

        if (damagable is StupidEnemy enemy)
        {
            enemy.Level = GameObjectSingleton<ZombieThreatManager>.Instance.ZombieThreatLevel + levelBonus;
            enemy.RefreshStats();
        }

        if (damagable != null)
            SpawnedDamagable?.Invoke(damagable);
    }
}
