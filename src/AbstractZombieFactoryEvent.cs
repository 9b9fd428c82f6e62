using UnityEngine;

/// <summary>
/// Factory room event that runs every zombie spawner of its tile while the room is played and
/// seeds lurking zombies where a spawner has them; leaving the room empties the spawners.
/// </summary>
public abstract class AbstractZombieFactoryEvent : AbstractFactoryEventRoom
{
    [Header("Zombies")]
    [SerializeField] private int initialZombieAmount;
    [SerializeField] private int sightRange;

    protected ProgressBasedZombieSpawner[] spawners = new ProgressBasedZombieSpawner[0];

    protected void SetupZombieSpawns()
    {
        spawners = TileInstance.GetComponentsInChildren<ProgressBasedZombieSpawner>();
        var availableZombieManager =
            GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<AvailableZombieManager>();
        int wave = RAGameManager.FindInstance().WaveInfo.WaveNumber;

        foreach (var spawner in spawners)
        {
            if (spawner.ZombieProgression == null)
            {
                spawner.AvailableZombies = availableZombieManager;
            }
            spawner.StartSpawning(wave);

            InitialLurkingZombieSpawner lurkingSpawner = spawner.GetComponent<InitialLurkingZombieSpawner>();
            if (lurkingSpawner != null)
            {
                lurkingSpawner.ForceSpawnZombies(initialZombieAmount, sightRange, spawner, TileInstance.transform);
            }
        }
    }

    protected override void DoCleanUp()
    {
        foreach (var spawner in spawners)
        {
            if (spawner == null)
            {
                continue;
            }
            spawner.SpawnPoints = new Transform[0];
            spawner.Amount = 0;
            spawner.MaxEnemies = 0;
        }
        base.DoCleanUp();
    }
}
