/*
 * Runs a final wave event that counts enemy kills toward a target while the progress spawners run
 * harder. Preparing it resets the count, subscribes to kills and multiplies each spawner's amount
 * and maximum by its factors. Cleanup unsubscribes and divides them back.
 */
using UnityEngine;

public class ZombieHordeFinalWaveEvent : AbstractFinalWaveEvent
{
    private int killCounter;
    private KillObserver killObserver;

    /// <summary>
    /// With the default target of 1000, 250 kills give 0.25 progress and the text "750 more kills".
    /// </summary>
    public override float Progress => (float)killCounter / (float)totalKillCountRequired;

    public override string ProgressRepresentation => (totalKillCountRequired - killCounter) + " more kills";
    [SerializeField] private float normalSpawnAmountFactor = 2;
    [SerializeField] private float normalMaxFactor = 1.25f;
    [SerializeField] private float specialSpawnAmountFactor = 3f;
    [SerializeField] private float specialMaxFactor = 2f;
    [SerializeField] private int totalKillCountRequired = 1000;
    [SerializeField] private ProgressBasedZombieSpawner normalSpawner;
    [SerializeField] private ProgressBasedZombieSpawner specialSpawner;
    protected override void FinalWavePrepare()
    {
        killCounter = 0;
        killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
        killObserver.DestroyedDamagable += OnDestroyedDamagable;
        adjustSpawner(normalSpawner, normalSpawnAmountFactor, normalMaxFactor);
        adjustSpawner(specialSpawner, specialSpawnAmountFactor, specialMaxFactor);
    }

    private void adjustSpawner(ProgressBasedZombieSpawner zombieSpawner,float factor, float maxFactor)
    {
        // Each scaled value is truncated to an int, e.g. an amount of 5 times 2 gives 10, and
        // times 1/2 returns 5.
        zombieSpawner.Amount = (int)(zombieSpawner.Amount * factor);
        zombieSpawner.MaxEnemies = (int)(zombieSpawner.MaxEnemies * maxFactor);
    }

    private void OnDestroyedDamagable(IDamagable damagable, IDamageDealer damageDealer)
    {
        // Only IEnemy deaths count; other destroyed damagables are ignored.
        if (damagable is IEnemy)
        {
            killCounter++;
        }
    }

    protected override void CleanupImpl()
    {
        if(killObserver != null)
        {
            killObserver.DestroyedDamagable -= OnDestroyedDamagable;
        }
        adjustSpawner(normalSpawner, 1f/normalSpawnAmountFactor, 1f/normalMaxFactor);
        adjustSpawner(specialSpawner, 1f/specialSpawnAmountFactor, 1f/specialMaxFactor);

    }
}
