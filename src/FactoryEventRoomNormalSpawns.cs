/*
 * Factory room event that raises the alarm and starts every zombie spawner in the tile at the
 * current wave. Spawners that also carry a lurking spawner get an initial batch of zombies.
 * UnloadRoom empties the spawners' settings before the shared clean-up.
 */
using UnityEngine;

public class FactoryEventRoomNormalSpawns : AbstractFactoryEventRoom
{
    private ProgressBasedZombieSpawner[] spawners;

    [SerializeField] private int initialZombieAmount;
    [SerializeField] private int sightRange;
    
    public override void LoadRoom()
    {
        // UnloadRoom iterates this array, so it relies on LoadRoom having run first.
        spawners = TileInstance.GetComponentsInChildren<ProgressBasedZombieSpawner>();

        var availableZombieManager =
            GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<AvailableZombieManager>();
        
        StartAlarm();
        foreach (var spawner in spawners)
        {
            // Only spawners without their own progression fall back to the shared
            // AvailableZombieManager.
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

    public override void UnloadRoom()
    {
        // Clears each spawner's spawn points and zeroes Amount and MaxEnemies before DoCleanUp.
        foreach (var spawner in spawners)
        {
            spawner.SpawnPoints = new Transform[0];
            spawner.Amount = 0;
            spawner.MaxEnemies = 0;
        }

        DoCleanUp();
    }
}
