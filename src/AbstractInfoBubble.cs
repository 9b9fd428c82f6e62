/*
 * Drives a bubble that always closes before it reopens: each request (TryToExpand, SetTarget,
 * Hide) records what should follow, then starts a shrink, and when that shrink completes
 * CheckIfCachedPosition stays closed, reopens in place, or moves to the cached position and
 * reopens. Requests that arrive during a shrink only overwrite those fields, so the latest one
 * wins. AnimatePanel fades and scales with DOTween.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public abstract class AbstractInfoBubble : AbstractExpandablePanel
{
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Blocks a second shrink from starting, so that later requests only update the cached fields.
    /// </summary>
    private bool shrinking;
    private Vector3 cachedPosition;
    private bool validCachedPosition;
    private bool ignoreCachedLocation;

    public abstract void ApplyCachedInformation();

    protected virtual void Start()
    {
        SetPanelExpanded(false, true);
        DeferredEnsureClosed();
    }

    private void DeferredEnsureClosed()
    {
        // Use this delay to ensure that this panel is visibly closed
        var _ = DOVirtual.DelayedCall(.01f, () =>
        {
            Hide();
        }, false);
    }

    public event Action OnStartedOpening;

    public virtual bool IgnoreTimeScale => true;

    protected virtual void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void TryToExpand()
    {
        validCachedPosition = true;
        // Reopens at the current position, because the stored cachedPosition is skipped.
        ignoreCachedLocation = true;
        Shrink();
    }

    public void SetTarget(Vector3 position)
    {
        cachedPosition = position;
        validCachedPosition = true;
        ignoreCachedLocation = false;
        Shrink();
    }

    public void Hide()
    {
        validCachedPosition = false;
        Shrink();
    }

    void Shrink()
    {
        if (!shrinking)
        {
            OpenStateEvent(false);
            SetPanelExpanded(false, false, onCompleteAnimation: CheckIfCachedPosition);
            shrinking = true;
        }
    }

    void CheckIfCachedPosition()
    {
        if (validCachedPosition)
        {
            if (ignoreCachedLocation)
                Expand();
            else
                AttachToCachedTarget();

            // Runs after Expand has begun, so the subclass fills in its content while the bubble
            // opens.
            ApplyCachedInformation();
        }

        shrinking = false;
    }

    void AttachToCachedTarget()
    {
        transform.position = cachedPosition;
        Expand();
    }

    void Expand()
    {
        OnStartedOpening?.Invoke();
        SetPanelExpanded(true);
        OpenStateEvent(true);
    }

    protected override void AnimatePanel(bool expand, Ease ease, float duration, Action callback)
    {
        if(expand)
            SetGameObjectActive(true);

        // Stops any running fade or scale so that a new animation does not compete with an older
        // one.
        canvasGroup.DOKill();
        transform.DOKill();

        var show = expand ? 1 : 0;
        // Closing scales from 1 down to 0.5 while fading to 0.
        var pulse = expand ? Vector3.one : new Vector3(.5f, .5f, .5f);

        if (canvasGroup != null)
            canvasGroup.DOFade(show, duration).SetEase(ease).SetUpdate(IgnoreTimeScale);
        
        transform.DOScale(pulse, duration)
            .SetEase(ease)
            .OnComplete(() =>
            {
                shrinking = false;
                // Deactivates only after the close animation ends, so the fade stays visible.
                if (!expand) SetGameObjectActive(false);
                callback?.Invoke();
            })
            .SetUpdate(IgnoreTimeScale);

        if(!expand)
            OnClose();
    }

    protected virtual void OnClose() { }
}
