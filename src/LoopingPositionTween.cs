/*
 * While enabled, repeatedly moves this transform from startPosition's local position to
 * endPosition's, waiting tweendelay between runs and snapping back to the start before each;
 * enabling always restarts from the start.
 */
using UnityEngine;
using DG.Tweening;

public class LoopingPositionTween : MonoBehaviour
{
    [SerializeField]
    private Transform startPosition;
    [SerializeField]
    private Transform endPosition;

    [SerializeField]
    private float tweendelay;
    [SerializeField]
    private float tweenDuration;
    [SerializeField]
    private Ease tweenEase;

    private Tween movementTween;

    void OnEnable()
    {
        DoAnimation();
    }

    void OnDisable()
    {
        // The pending delayed call is held in movementTween too, so killing it stops any restart
        // after a disable.
        movementTween?.Kill();
        movementTween = null;
    }

    private void OnDestroy()
    {
        movementTween?.Kill();
    }

    private void DoAnimation()
    {
        transform.localPosition = startPosition.localPosition;
        movementTween = transform.DOLocalMove(endPosition.localPosition, tweenDuration, false)
            .SetEase(tweenEase)
            .OnComplete(() =>
            {
                // The true flag makes the pause ignore time scale, whereas the move tween runs on
                // scaled time.
                movementTween = DOVirtual.DelayedCall(tweendelay, () =>
                {
                    DoAnimation();
                }
            , true);
            });
    }
}
