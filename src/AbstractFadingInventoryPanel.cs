/*
 * Inventory panel that opens and closes by fading a single canvas group. It fetches the GUI state
 * manager on Awake for subclasses and leaves cancel handling to them.
 */
using DG.Tweening;
using UnityEngine;

public abstract class AbstractFadingInventoryPanel : AbstractInventoryPanel
{
    protected GUIStateManager guiStateManager;

    [Header("Panel Transition")]
    [SerializeField]
    protected CanvasGroup canvasGroup;

    protected override void Awake()
    {
        base.Awake();

        guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;

        // Starts non-interactive until an opening fade completes.
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    protected override void AnimatePanel(bool expand, Ease ease, float duration, System.Action callback)
    {
        if (expand)
        {
            SetGameObjectActive(true);
        }

        var endValue = expand ? 1 : 0;

        // Input stays off for the whole fade and only takes the target state in OnComplete, so a
        // half-faded panel never takes clicks.
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;

        canvasGroup.DOKill();
        canvasGroup.DOFade(endValue, duration).SetEase(ease).OnComplete(() =>
        {
            canvasGroup.interactable = expand;
            canvasGroup.blocksRaycasts = expand;

            if (!expand)
            {
                SetGameObjectActive(false);
            }

            callback?.Invoke();
        }).SetUpdate(ignoreTimeScale);
        OpenStateEvent(expand);
    }

    protected const string cancelButtonString = "UICancel";

    public abstract void HandleCancelButton();

}
