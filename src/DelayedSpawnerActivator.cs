/*
 * Each time this object is enabled, schedules a DOTween delayed call that sets the spawner's
 * Amount after delay seconds. Disabling kills a pending call so it never fires.
 */
using UnityEngine;
using DG.Tweening;

public class DelayedSpawnerActivator : MonoBehaviour
{
    [SerializeField]
    private float delay;

    [SerializeField]
    private ProgressBasedZombieSpawner spawner;

    [SerializeField]
    private int targetAmount;

    private Tween tween;

    private void OnEnable()
    {
        tween = DOVirtual.DelayedCall(delay, delegate ()
        {
            spawner.Amount = targetAmount;
        });
    }

    private void OnDisable()
    {
        tween?.Kill();
    }
}
