using DG.Tweening;
using UnityEngine;

/// <summary>
/// A row of a score list that slides in from the side when it appears, each row a little after
/// the one above it.
/// </summary>
public abstract class AbstractSlidingRatingRepresentation : MonoBehaviour
{
    [SerializeField]
    private Vector2 slideOffset = new Vector2(-400f, 0f);

    [SerializeField]
    private float slideDuration = 0.4f;

    [SerializeField]
    private float delayPerRow = 0.08f;

    private RectTransform rectTransform;
    private Vector2 restingPosition;
    private Tween slideTween;

    protected virtual void Start()
    {
        rectTransform = transform as RectTransform;
        if (rectTransform == null)
            return;

        restingPosition = rectTransform.anchoredPosition;
        SlideIn(transform.GetSiblingIndex() * delayPerRow);
    }

    public void SlideIn(float delay)
    {
        if (rectTransform == null)
            return;

        slideTween?.Kill();
        rectTransform.anchoredPosition = restingPosition + slideOffset;
        slideTween = rectTransform.DOAnchorPos(restingPosition, slideDuration)
            .SetDelay(delay)
            .SetEase(Ease.OutCubic)
            .SetUpdate(true);
    }

    protected virtual void OnDestroy()
    {
        slideTween?.Kill();
    }
}
