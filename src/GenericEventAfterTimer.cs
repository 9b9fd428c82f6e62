/*
 * When autoStart is set, raises OnTimerFinished once, timerLength seconds after Start, through a
 * DOTween delayed call that is killed if the component is destroyed first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class GenericEventAfterTimer : MonoBehaviour
{
    [SerializeField]
    private float timerLength;
    [SerializeField]
    private bool autoStart;

    public UnityEvent OnTimerFinished;

    private Tween tween;

    private void Start()
    {
        if (autoStart)
        {
            StartTimer(timerLength);
        }
    }

    private void OnDestroy()
    {
        tween?.Kill();
    }

    private void StartTimer(float timerLength)
    {
        // Killing any earlier tween first keeps a single pending timer.
        tween?.Kill();
        tween = DOVirtual.DelayedCall(timerLength, () => { OnTimerFinished.Invoke(); });
    }
}
