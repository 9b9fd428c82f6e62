/*
 * Each time the object is enabled, it waits spawnDelay seconds and asks the SpawnPrefabsInRadius
 * to spawn. It then waits poolingDelay more and returns this transform to the shared pool for
 * reuse.
 */
using PS.OptimizationTools;
using DG.Tweening;
using UnityEngine;

public class DeferredPrefabSpawn : MonoBehaviour
{
    [SerializeField]
    private float spawnDelay;

    [SerializeField]
    private float poolingDelay;

    [SerializeField]
    private SpawnPrefabsInRadius prefabSpawner;

    private GameObjectPool pool;

    private void OnEnable()
    {
        if (pool == null)
        {
            pool = GameObjectSingleton<DDPoolFactory>.Instance.Pool;
        }

        DOVirtual.DelayedCall(spawnDelay, () => prefabSpawner.SpawnPrefabs())
                 .OnComplete(() =>
                 {
                     // For example, spawnDelay 0.5 and poolingDelay 2 return the object 2.5
                     // seconds after it was enabled.
                     DOVirtual.DelayedCall(poolingDelay, () => pool.ReturnInstance(this.transform));
                 });
    }
}
