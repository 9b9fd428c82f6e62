/*
 * Instantiates the prefab at this object's position with no rotation whenever SpawnPrefab is
 * called.
 */
using UnityEngine;

public class SpawnPrefabOnTransform : MonoBehaviour
{
    [SerializeField]
    private GameObject prefab;

    public void SpawnPrefab()
    {
        Instantiate(prefab, transform.position, Quaternion.identity);
    }

}
