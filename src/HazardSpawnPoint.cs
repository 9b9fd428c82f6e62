/*
 * A hazard marker that instantiates either a random prefab from its list or its forced prefab as a
 * child of its own transform, so the hazard sits at the point's position.
 */
using UnityEngine;

public class HazardSpawnPoint : MonoBehaviour, IPlayableMapRequired
{
    [SerializeField]
    private GameObject[] possiblehazardPrefabs;
    [SerializeField]
    private GameObject forcedhazardPrefab;

    public bool hasAForcedPrefab => forcedhazardPrefab != null;

    public bool DestroyWholeGameObjectWhenNotPlayable => true;

    public void SpawnHazard()
    {
        // possiblehazardPrefabs must not be empty when this is called.
        GameObject hazard = possiblehazardPrefabs[MapGeneration.MapGeneratorRandomInstance.Next(0, possiblehazardPrefabs.Length)];
        DoSpawning(hazard);
    }

    public void SpawnForcedHazard()
    {
        DoSpawning(forcedhazardPrefab);
    }

    private void DoSpawning(GameObject prefab)
    {
        Instantiate(prefab, transform);
    }
}
