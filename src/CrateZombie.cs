/*
 * Zombie that, when configured to, spawns one random loot crate at its position on death, guarded
 * so that repeated death calls spawn only one.
 */
using UnityEngine;

public class CrateZombie : TreasureZombie {
    private          bool spawnedCrate;
    [SerializeField]
    private          bool shouldSpawnCrate;

    protected override void OnDeath() {
        if (shouldSpawnCrate) {
            spawnCrate();
        }
    }

    private void spawnCrate() {
        if (spawnedCrate) {
            return;
        }

        GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<LootCrateSpawner>().SpawnRandomCrateAtPosition(transform.position);
        spawnedCrate = true;
    }
}
