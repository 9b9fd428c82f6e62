/*
 * On load, marks each listed prefab for offscreen pooling in the shared pool, then removes this
 * component.
 */
using UnityEngine;

public class OffscreenPoolActivation : MonoBehaviour
{
    [SerializeField]
    private GameObject[] offscreenPoolables;

    private void Awake()
    {
        foreach (var instance in offscreenPoolables)
            GameObjectSingleton<DDPoolFactory>.Instance
                                              .Pool.SetPrefabToOfscreenPooling(instance.transform, true);
        Destroy(this);
    }
}
