/*
 * Factory room event that, besides the normal alarm and spawner start-up, places one extra enemy
 * and spawns the key where it dies. The enemy's ReceivedDamage event drives the key drop.
 * DoUnsubscribing detaches it again, and UnloadRoom calls that before DoCleanUp.
 */
using System;
using UnityEngine;

public class KillSpecificZombie : AbstractFactoryEventRoom
{
    private ProgressBasedZombieSpawner[] spawners;
    [SerializeField] private GameObject enemy;
    [SerializeField] private int initialZombieAmount;
    [SerializeField] private int sightRange;

    private IDamagable spawnedZombie;
    private GameObject mySpawnedEnemy;
    
    public override void LoadRoom()
    {
        spawners = TileInstance.GetComponentsInChildren<ProgressBasedZombieSpawner>();
        StartAlarm();
        
        // Requires at least one spawner with a non-empty SpawnPoints. The int Random.Range
        // excludes Length, so any spawn point may be chosen.
        mySpawnedEnemy = Instantiate(enemy, spawners[0].SpawnPoints[UnityEngine.Random.Range(0,spawners[0].SpawnPoints.Length)].position, Quaternion.identity);
        spawnedZombie = mySpawnedEnemy.GetComponent<IDamagable>();
        // Subscribed before the spawners start, so damage from the very first frames is seen.
        spawnedZombie.ReceivedDamage += enemyDamaged;

        var availableZombieManager =
            GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<AvailableZombieManager>();
        
        foreach (var spawner in spawners)
        {
            if (spawner.ZombieProgression == null)
            {
                spawner.AvailableZombies = availableZombieManager;
            }
            spawner.StartSpawning(RAGameManager.FindInstance().WaveInfo.WaveNumber);
            
            InitialLurkingZombieSpawner lurkingSpawner = spawner.GetComponent<InitialLurkingZombieSpawner>();
            if (lurkingSpawner != null)
            {
                lurkingSpawner.ForceSpawnZombies(initialZombieAmount, sightRange, spawner, TileInstance.transform);
            }
        }
    }

    /// <summary>
    /// The null check covers an unload before LoadRoom assigned spawnedZombie.
    /// </summary>
    public override void DoUnsubscribing()
    {
        if (spawnedZombie != null)
        {
            spawnedZombie.ReceivedDamage -= enemyDamaged;
        } 
    }

    void enemyDamaged(IDamagable damagable, Damage damage)
    {
        // Reacts only to the hit that leaves the enemy completely damaged; earlier hits are
        // ignored.
        if (damagable.IsCompletelyDamaged)
        {
            // Uses the instantiated object's position, where the enemy is at the moment of that
            // hit.
            SpawnKey(mySpawnedEnemy.transform.position);
        }
    }

    public override void UnloadRoom()
    {
        foreach (var spawner in spawners)
        {
            spawner.SpawnPoints = new Transform[0];
            spawner.Amount = 0;
            spawner.MaxEnemies = 0;
        }

        DoUnsubscribing();
        DoCleanUp();
    }
}
