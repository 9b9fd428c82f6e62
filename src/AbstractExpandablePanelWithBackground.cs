/*
 * Expandable panel that opens by scaling a panel transform while fading a background canvas group,
 * with the panel's own GameObject as the object that is activated and deactivated. Start forces
 * the hidden state, so the panel begins collapsed and unclickable.
 */
using DG.Tweening;
using System;
using UnityEngine;

public abstract class AbstractExpandablePanelWithBackground : AbstractExpandablePanel
{
    [SerializeField]
    protected CanvasGroup canvasGroup;
    [SerializeField]
    protected CanvasGroup background;

    [SerializeField]
    protected Transform panel;

    protected override GameObject ActivatableObject
    {
        get
        {
            return panel.gameObject;
        }
    }

    protected virtual void Start()
    {
        forceHide();
    }

    protected virtual void forceHide()
    {
        panel.localScale = Vector3.zero;
        // A zero-duration fade sets the background alpha to 0 at once.
        background.DOFade(0, 0);

        canvasGroup.blocksRaycasts = false;
        canvasGroup.interactable = false;

        background.blocksRaycasts = false;
        background.interactable = false;
    }

    public virtual void ShowPanel()
    {
        SetPanelExpanded(true);
    }

    public virtual void HidePanel()
    {
        SetPanelExpanded(false);
    }

    protected override void AnimatePanel(bool expand, Ease ease, float duration, Action callback)
    {
        if (expand)
        {
           SetGameObjectActive(true);
        }

        var endValue = expand ? 1 : 0;
        // Killing running tweens first lets a new open or close interrupt one in progress, so the
        // two don't fight over alpha and scale.
        background.DOKill();
        background.DOFade(endValue, duration).SetEase(ease).SetUpdate(ignoreTimeScale);
        panel.DOKill();
        panel.DOScale(endValue, duration).SetEase(ease).SetUpdate(ignoreTimeScale).OnComplete(() =>
        {
            // Deactivation waits for the scale tween to finish so the close animation stays
            // visible, while the raycast and interaction flags below switch at once.
            if (!expand)
            {
                SetGameObjectActive(false);
            }
            callback?.Invoke();
        });

        canvasGroup.blocksRaycasts = expand;
        canvasGroup.interactable = expand;

        background.blocksRaycasts = expand;
        background.interactable = expand;

        OpenStateEvent(expand);
    }
}
