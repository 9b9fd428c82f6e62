/*
 * Each time the object is enabled, schedules its return to the shared pool after delay seconds.
 */
using PS.OptimizationTools;
using UnityEngine;
using DG.Tweening;

public class ReturnObjectToPool : MonoBehaviour
{
[SerializeField] private float delay;

private GameObjectPool pool;

private void OnEnable()
{
    if (pool == null)
        pool = GameObjectSingleton<DDPoolFactory>.Instance
                                                 .Pool;
    // The final true makes the delay ignore Time.timeScale.
    DOVirtual.DelayedCall(delay, () => pool.ReturnInstance(transform), true);
}
}
