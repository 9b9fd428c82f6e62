/*
 * Drives opening and closing for panels. SetPanelExpanded records the new state, takes the ease
 * and duration from the tween setting, plays an open or close sound when the state changes, and
 * hands off to the subclass's AnimatePanel. Subclasses call OpenStateEvent to notify listeners and
 * SetGameObjectActive to show, or hide after a delay, the object they animate.
 */
using DG.Tweening;
using System;
using UnityEngine;

public abstract class AbstractExpandablePanel : MonoBehaviour
{
    [SerializeField]
    private PanelTweenSetting tweenSetting;
    public PanelTweenSetting TweenSetting => tweenSetting;

    [SerializeField]
    protected bool ignoreTimeScale;

    public event Action<bool> OnOpenStateChanged;

    bool isExpanded;
    public bool IsExpanded => isExpanded;

    protected abstract void AnimatePanel(bool expand, Ease ease, float duration, Action callback);

    protected void OpenStateEvent(bool state)
    {
        OnOpenStateChanged?.Invoke(state);
    }

    [Header("Sound")]
    [SerializeField]
    private VariableSound openSound;
    [SerializeField]
    private VariableSound closeSound;

    public void SetPanelExpanded(bool expanded, bool instant = false, Action onCompleteAnimation = null)
    {
        // The previous state is kept so sounds play only on a real transition; calling with
        // expanded true twice plays the open sound once.
        var lastExpandState = isExpanded;
        isExpanded = expanded;
        Ease ease = expanded ? tweenSetting.ExpandingEase : tweenSetting.ShrinkingEase;
        float duration = expanded ? tweenSetting.ExpandingDuration : tweenSetting.ShrinkingDuration;
        if (instant)
        {
            // An instant change zeroes the duration and skips both sounds.
            duration = 0;
        }
        else if(expanded && !lastExpandState)
        {
            if(openSound != null)
                GameObjectSingleton<SoundSpawner>.Instance.PlaySound(openSound);
        }
        else if(!expanded && lastExpandState && closeSound != null)
        {
            GameObjectSingleton<SoundSpawner>.Instance.PlaySound(closeSound);
        }

        
        AnimatePanel(expanded, ease, duration, onCompleteAnimation);
    }

    protected virtual GameObject ActivatableObject {
        get {
            // Equals(null) uses Unity's object equality, which is true once the component has been
            // destroyed, so a destroyed panel yields null and SetGameObjectActive returns early.
            return Equals(null)? null : gameObject;
        }
    }

    Tween deactivationTween;

    protected void SetGameObjectActive(bool visible)
    {
        if (ActivatableObject == null)
        {
            return;
        }

        // Killing a pending hide first means a show that comes within 0.1 seconds of a hide is not
        // undone by the delayed SetActive(false).
        deactivationTween?.Kill();

        if (visible)
        {
            ActivatableObject.SetActive(true);
        }
        else
        {
            deactivationTween = DOVirtual.DelayedCall(0.1f, () => { ActivatableObject.SetActive(false); });
        }
    }
}
