/*
 * Run modifier that overrides the LootCrateSpawner spawn chance while active and restores the
 * previous value on disable.
 */
using UnityEngine;

public sealed class CrateSpawnModifier : AbstractRunModifier
{
    [SerializeField]
    private float spawnChance = 0.5f;

    private LootCrateSpawner spawner;

    private float oldChance;
    public override void ActivateModifier()
    {
        spawner = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<LootCrateSpawner>();

        // DisableModifier needs this activation to have run first, because it uses the spawner and
        // the chance saved here.
        oldChance = spawner.SpawnChance;
        spawner.SpawnChance = spawnChance;
    }

    public override void DisableModifier()
    {
        spawner.SpawnChance = oldChance;
    }
}
