/*
 * Base for bars that slide sideways to show a 0–1 value. Setting Percentage clamps the value and,
 * only when it changes, tweens the RectTransform's local x relative to its position at Awake.
 */
using DG.Tweening;
using UnityEngine;

public abstract class AbstractHalfCircleBar : MonoBehaviour {
    [SerializeField] protected float minXPos;
    protected float percentage;
    protected RectTransform myRect;
    protected Vector3 position;
    protected Vector3 basePosition;
    [SerializeField] float tweenDuration;
    [SerializeField] Ease tweenEase;

    public float Percentage {
        get { return percentage; }
        set {
            float f = Mathf.Clamp01(value);
            if (percentage != f) {
                percentage = f;
                UpdatePosition();
            }
        }
    }

    protected virtual void Awake() {
        myRect = GetComponent<RectTransform>();
        position = basePosition = myRect.localPosition;
        UpdatePosition();
    }

    protected virtual void UpdatePosition() {
        // At 0 the x is base − minXPos + minXPos = base, and at 1 it is base − minXPos. With
        // minXPos 100 and 0.5, the bar sits 50 left of base.
        position.x = basePosition.x - minXPos + (minXPos * Mathf.Abs(1f - percentage));
        // Killing the running tween keeps two moves from competing for the same position.
        myRect.DOKill();
        // SetUpdate(true) lets the tween run independently of Time.timeScale.
        myRect.DOLocalMove(position, tweenDuration, false).SetEase(tweenEase).SetUpdate(true);
    }
}
