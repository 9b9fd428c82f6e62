/*
 * Adds its own object pool at Start, then takes a random prefab from it at a steady rate.
 * SpawnedInstance is raised for every instance, whether it was spawned on the timer or requested
 * directly.
 */
using System;
using PS.OptimizationTools;
using System.Collections;
using UnityEngine;

public class Spawner : MonoBehaviour
{
public float spawnsPerMinute = 60f;
public Transform[] prefabs;

public GameObjectPool objectPool { get; private set; }

public event Action<Transform> SpawnedInstance;

private void Start()
{
    objectPool = gameObject.AddComponent<GameObjectPool>();
    StartCoroutine(spawnLoop());
}

private IEnumerator spawnLoop()
{
    while (true)
    {
        // Re-read on every pass, so a change to spawnsPerMinute takes effect on the next spawn.
        var seconds = secondsPerSpawn();
        if (seconds > 0f)
        {
            yield return new WaitForSeconds(seconds);
            spawnRandom();
        }
    }
}

public void spawnRandom()
{
    var prefab = prefabs[UnityEngine.Random.Range(0, prefabs.Length)];
    spawnExplicitly(prefab);
}

public void spawnExplicitly(Transform prefab)
{
    var instance = objectPool.RequestInstance(prefab, null, true);
    fireSpawnedInstance(instance);
}

private void fireSpawnedInstance(Transform instance)
{
    SpawnedInstance?.Invoke(instance);
}

private float secondsPerSpawn()
{
    // 60 per minute gives one second; zero gives infinity, so the loop then waits forever.
    return 60f / spawnsPerMinute;
}
}
