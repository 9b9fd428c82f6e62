/*
 * Factory room event in which a fixed number of lurking zombies are spawned and the key appears
 * where the last of them dies. LoadRoom reconfigures the tile's first spawner to use the tile's
 * machines as spawn points and records the spawned zombies. A global kill observer reports every
 * destroyed damagable, and OnZombieKilled counts only recorded ones. UnloadRoom resets the spawner
 * and detaches from the observer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(menuName = "Tile MapGen/Factory Room/Last Zombie Has The Key")]
public class
    LastZombieHasTheKeyEvent : AbstractFactoryEventRoom
{
    [SerializeField] private ZombieProgressions zombieProgression;
    [SerializeField] private int amount;
    [SerializeField] private float zombieSightRange = 10f;
    [SerializeField] private FactoryKillObjective killObjective;
    
    /// <summary>
    /// Reused across loads, so it is cleared before each new batch is recorded.
    /// </summary>
    private readonly List<GameObject> spawnedZombies = new List<GameObject>();
    
    private ProgressBasedZombieSpawner foundSpawner;
    private Transform[] foundSpawnPoints;

    private KillObserver killObserver;
    private EnemySpawnObserver spawnObserver;

    private int killCount = 0;

    public override void LoadRoom()
    {
        // Only the first spawner in the tile is used. Without one, nothing is spawned or
        // subscribed.
        foundSpawner = TileInstance.GetComponentsInChildren<ProgressBasedZombieSpawner>().FirstOrDefault();

        if (foundSpawner != null)
        {
            // setup observer
            killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
            killObserver.DestroyedDamagable += OnZombieKilled;

            // setup spawner
            foundSpawnPoints = TileInstance.GetComponentsInChildren<AbstractFactoryMachine>()
                .Select(t => t.transform).ToArray();
            foundSpawner.SpawnPoints = foundSpawnPoints;
            foundSpawner.ZombieProgression = zombieProgression;
            foundSpawner.adjustedWeightedListToCurrProgress();
            foundSpawner.Amount = 0;
            // Amount starts at 0 and MaxEnemies at the same count as the forced batch.
            foundSpawner.MaxEnemies = amount;

            // spawn zombies
            InitialLurkingZombieSpawner lurkingSpawner = foundSpawner.GetComponent<InitialLurkingZombieSpawner>();
            if (lurkingSpawner != null)
            {
                spawnedZombies.Clear();
                spawnedZombies.AddRange(lurkingSpawner.ForceSpawnZombiesWithResult(amount, zombieSightRange, foundSpawner,
                    TileInstance.transform));

                if (killObjective != null)
                {
                    // An array copy, so later changes to spawnedZombies don't alter what the
                    // objective receives.
                    var snapShot = spawnedZombies.ToArray();
                    // Deferred by 0.01 s with DOTween's ignore-timescale flag set, so the hand-off
                    // happens even while time is scaled or paused.
                    DOVirtual.DelayedCall(0.01f, () => killObjective.SetZombiesToTrack(snapShot), true);
                }
            }
        }

        // Reset on every load so a new batch starts counting from zero.
        killCount = 0;
    }

    public override void UnloadRoom()
    {
        if (foundSpawner != null)
        {
            foundSpawner.SpawnPoints = new Transform[0];
            foundSpawner.Amount = 0;
            foundSpawner.MaxEnemies = 0;
        }

        DoUnsubscribing();
        DoCleanUp();
    }

    public override void DoUnsubscribing()
    {
        if (killObserver != null)
        {
            killObserver.DestroyedDamagable -= OnZombieKilled;
        }
    }
    

    private void OnZombieKilled(IDamagable zombie, IDamageDealer dealer)
    {
        MonoBehaviour mono = zombie as MonoBehaviour;
        // Kills of anything not in this batch are ignored. A damagable that is not a MonoBehaviour
        // makes mono null.
        if (!spawnedZombies.Contains(mono.gameObject))
        {
            return;
        }
        killCount++;
        // Example: with amount = 3, the first two recorded kills return here, and the third spawns
        // the key.
        if (killCount < amount)
        {
            return;
        }
        
        SpawnKey(mono.transform.position);
    }
}
