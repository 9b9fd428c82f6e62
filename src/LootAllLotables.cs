/*
 * Factory room event that starts the tile's zombie spawners and drops the key once every lootable
 * machine in the tile has been looted. Each machine's Looted event increments a shared counter.
 * The key appears at the machine whose event brings the counter up to the number of machines found
 * at load. Subscriptions are removed on unload and again on destroy.
 */
using UnityEngine;

public class LootAllLotables : AbstractFactoryEventRoom
{
    private ProgressBasedZombieSpawner[] spawners;
    private GenericLootableMachine[] lootables;
    /// <summary>
    /// Counts Looted events, not distinct machines; reset to 0 in LoadRoom.
    /// </summary>
    private int amountLootables;
    
    [SerializeField] private int initialZombieAmount;
    [SerializeField] private int sightRange;
    
    public override void LoadRoom()
    {
        spawners = TileInstance.GetComponentsInChildren<ProgressBasedZombieSpawner>();
        lootables = TileInstance.GetComponentsInChildren<GenericLootableMachine>();
        
        StartAlarm();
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

        foreach (var lootable in lootables)
        {
            lootable.Looted += LootableLooted;
        }

        amountLootables = 0;
    }

    private void LootableLooted(ProgressLootable lootable)
    {
        amountLootables++;
        // Example: with 3 machines, the third Looted event spawns the key. With no machines, no
        // event fires and no key appears.
        if (amountLootables >= lootables.Length)
        {
            SpawnKey(lootable.transform.position);
        }
    }

    public override void UnloadRoom()
    {
        cleanupLootableEvents();
        
        foreach (var spawner in spawners)
        {
            spawner.SpawnPoints = new Transform[0];
            spawner.Amount = 0;
            spawner.MaxEnemies = 0;
        }

        DoCleanUp();
    }

    private void OnDestroy()
    {
        // Runs again even after UnloadRoom; removing a handler that is no longer attached has no
        // effect on a C# event.
        cleanupLootableEvents();
    }

    private void cleanupLootableEvents()
    {
        // Null before LoadRoom has run.
        if (lootables != null)
        {
            foreach (var lootable in lootables)
            {
                lootable.Looted -= LootableLooted;
            }
        }
    }
}
