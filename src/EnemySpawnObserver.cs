using System;

/// <summary>
/// The scene's one place where enemy spawns are announced: every enemy reports itself here when it
/// appears, and listeners hear about each.
/// </summary>
public class EnemySpawnObserver : GameObjectSingleton<EnemySpawnObserver>
{
    protected override bool dontDestroyOnLoad => false;

    public event Action<IDamagable> SpawnedDamagable;

    public void ReportSpawn(IDamagable damagable)
    {
        if (damagable == null)
            return;
        SpawnedDamagable?.Invoke(damagable);
    }
}
