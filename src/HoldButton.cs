/*
 * Runs a press-and-hold button: a left pointer press fills the progress images over holdTimeNeeded
 * in unscaled time and fires buttonAction when it completes, and releasing early cancels and
 * raises OnInterrupted. StopPressing and a minSimulatedTime timer share tryToCancel, so whichever
 * comes second cancels, and a press always shows at least minSimulatedTime of progress.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class HoldButton : MonoBehaviour
{
    [SerializeField]
    private float minSimulatedTime = 0.5f;
    [SerializeField]
    private float holdTimeNeeded = 1f;
    [SerializeField]
    private Image[] progressImages;
    [SerializeField]
    private UnityEvent buttonAction;
    private Button button;
    private bool tryToCancel = false;
    private Tween progressTween;
    private Tween timeoutTween;
    private List<Tween> tweens = new List<Tween>();
    public event System.Action OnInterrupted;

    void Start()
    {
        button = GetComponent<Button>();
        KillAllTweens();
    }

    public void StartPressing(UnityEngine.EventSystems.BaseEventData eventData)
    {
        UnityEngine.EventSystems.PointerEventData pointerEvent = eventData as UnityEngine.EventSystems.PointerEventData;
        if (pointerEvent == null) { return; }
        if (pointerEvent.button != UnityEngine.EventSystems.PointerEventData.InputButton.Left) { return; }
        // Reset before the interactable check, so even a press on a disabled button clears a
        // pending cancel.
        tryToCancel = false;
        if (button != null && !button.interactable) { return; }
        KillAllTweens();
        foreach (Image image in progressImages)
        {
            tweens.Add(image.DOFillAmount(1f, holdTimeNeeded).SetEase(Ease.Linear).SetUpdate(true));
        }

        progressTween = DOVirtual.DelayedCall(holdTimeNeeded, () =>
        {
            buttonAction.Invoke();
        }, ignoreTimeScale: true).SetUpdate(true);
        // With minSimulatedTime 0.5 and holdTimeNeeded 1: release at 0.2 sets the flag and this
        // timer cancels at 0.5; release at 0.8 finds the flag set and cancels at once; holding to
        // 1.0 fires the action.
        timeoutTween = DOVirtual.DelayedCall(minSimulatedTime, () =>
        {
            if (tryToCancel)
            {
                Cancel();
            }
            tryToCancel = true;
        }, ignoreTimeScale: true).SetUpdate(true);
    }

    public void StopPressing()
    {
        if (tryToCancel)
        {
            Cancel();
        }
        tryToCancel = true;
    }

    private void KillAllTweens()
    {
        progressTween?.Kill();
        timeoutTween?.Kill();
        foreach (Tween t in tweens)
        {
            t?.Kill();
        }
        foreach (Image image in progressImages)
        {
            image.fillAmount = 0f;
        }
        tweens.Clear();
    }

    private void Cancel()
    {
        KillAllTweens();
        StopAllCoroutines();
        tryToCancel = false;
        OnInterrupted?.Invoke();
    }
}
