/*
 * Returns this object to the pool duration seconds after it is enabled, optionally shrinking it to
 * zero over half a second first. Destroyed stops the object from being returned twice and is reset
 * on enable, so a reused pooled object works again. Changing Duration while the timer runs
 * restarts the timer.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class DestroyAfterDuration : MonoBehaviour
{
    [SerializeField] private float duration;
    [SerializeField] private bool scaleDown = true;

    private Coroutine destroyingRoutine;
    public bool Destroyed { get; set; }

    public float Duration
    {
        get => duration;
        set
        {
            duration = value;
            // The restarted timer counts the full new duration from now, not from the first start.
            if (destroyingRoutine != null)
            {
                StopAllCoroutines();
                DestroyAfterSeconds(Duration);
            }
        }
    }

    private void OnEnable()
    {
        Destroyed = false;
        // A negative duration turns off the automatic timer; ForceDestroy still works.
        if (Duration < 0)
        {
            return;
        }

        if (destroyingRoutine == null)
            DestroyAfterSeconds(Duration);
    }

    private void OnDisable()
    {
        // Unity stops coroutines when the object is disabled, so the handle is no longer valid.
        destroyingRoutine = null;
    }

    public void DestroyAfterSeconds(float timeToDestroy)
    {
        destroyingRoutine = StartCoroutine(delayedDestroy(timeToDestroy));
    }

    private IEnumerator delayedDestroy(float time)
    {
        yield return new WaitForSeconds(time);
        ForceDestroy();
    }

    public void ForceDestroy()
    {
        if (Destroyed)
        {
            return;
        }

        Destroyed = true;
        // Stops the timer so that a forced destroy cannot trigger a second return later.
        StopAllCoroutines();
        destroyingRoutine = null;
        if (scaleDown)
        {
            // The pool return waits for the shrink tween to finish.
            transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InOutExpo).OnComplete(DestroyMethod);
        }
        else
        {
            DestroyMethod();
        }
    }

    private void DestroyMethod()
    {
        GameObjectSingleton<DDPoolFactory>.Instance.Pool.ReturnInstance(transform);
    }
}
