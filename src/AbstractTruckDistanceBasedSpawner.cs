/*
 * Base for spawners that need the survivor spawn point: Awake subscribes to the map generation
 * coordinator's event, whose handler stores the reported transform in truckSpawn, and OnDestroy
 * unsubscribes.
 */
using MapGeneration;
using UnityEngine;

public abstract class AbstractTruckDistanceBasedSpawner : MonoBehaviour {
    private MapGenerationCoordinator instance;
    protected Transform truckSpawn;

    protected virtual void Awake() {
        instance = GameObjectSingleton<MapGenerationCoordinator>.Instance;
        instance.SurvivorSpawnDetermined += setTruckSpawn;
    }

    protected virtual void OnDestroy() {
        if (instance != null) instance.SurvivorSpawnDetermined -= setTruckSpawn;
    }

    private void setTruckSpawn(Transform trans) => truckSpawn = trans;
}
