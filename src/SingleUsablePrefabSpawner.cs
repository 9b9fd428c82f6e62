/*
 * Creates one instance of the configured prefab each time SpawnPrefab is called.
 */
using UnityEngine;

public class SingleUsablePrefabSpawner : MonoBehaviour
{
    [SerializeField]
    private GameObject prefabToSpawn;

    public void SpawnPrefab(Vector3 positionToSpawn)
    {
        Instantiate(prefabToSpawn);
    }
}
