/*
 * Spawns a fixed number of randomly chosen activatable prefabs at randomly chosen spawn points
 * when the scene starts, and exposes the spawned IActivatable components for lookup by identifier.
 * Each spawn draws a prefab with probability proportional to its weight, then removes that prefab
 * and the used spawn point from the candidate lists so neither can be picked twice. The spawn
 * point's game object is destroyed once it has been used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PS.EDI.EventManager;
using UnityEngine;

public class ActivatableSpawner : MonoBehaviour, IActivatableList
{
    [Serializable]
    public struct ActivatableWeight
    {
        public GameObject activatablePrefab;
        public int weight;
    }

    private readonly List<IActivatable> activatables = new List<IActivatable>();

    [SerializeField]
    private List<ActivatableWeight> possibleActivatables;

    [SerializeField]
    private List<Transform> possibleSpawnPositions;

    /// <summary>
    /// Returns a copy, so callers cannot change the internal list.
    /// </summary>
    public IActivatable[] Activatables => activatables.ToArray();

    public IActivatable ActivatableWithId(string id)
    {
        return activatables.FirstOrDefault(a => a.Identifier == id);
    }

    private void Start()
    {
        Spawn(3);
    }

    public void Spawn(int num)
    {
        for (var i = 0; i < num; i++)
            SpawnRandom();
    }

    private void SpawnRandom()
    {
        // Returns early once either list is used up, so Spawn(num) can create fewer than num
        // objects.
        if (possibleActivatables.Count == 0 || possibleSpawnPositions.Count == 0) return;

        // Activatable
        var acts = possibleActivatables.SelectMany(a => Enumerable.Repeat(a.activatablePrefab, a.weight)).ToArray();
        // Each prefab appears weight times in acts, so with weights 1 and 3 the second prefab has
        // a 3 in 4 chance.
        var activatableToSpawn = acts[UnityEngine.Random.Range(0, acts.Length)];

        // Removes every entry for the chosen prefab, including duplicates listed with other
        // weights, so later spawns cannot pick it again.
        possibleActivatables.RemoveAll(a => a.activatablePrefab == activatableToSpawn);

        // Position
        var posTransform = possibleSpawnPositions[UnityEngine.Random.Range(0, possibleSpawnPositions.Count)];
        possibleSpawnPositions.Remove(posTransform);

        // The instance is parented under this spawner without keeping its world position, and is
        // then moved onto the spawn point.
        var activatableInstance = Instantiate(activatableToSpawn, transform, false);
        activatableInstance.transform.position = posTransform.position;

        // Cleanup
        Destroy(posTransform.gameObject);

        var activatable = activatableInstance.GetComponent<IActivatable>();
        activatables.Add(activatable);
    }
}
