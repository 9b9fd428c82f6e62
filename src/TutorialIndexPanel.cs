/*
 * Panel that lists every TutorialPage in tutorialList as index bubbles. OpenAndShowTutorials
 * rebuilds the items each time before opening, and the panel starts closed instantly. Opening and
 * closing scale the content and fade the background on unscaled time, so the animation still runs
 * while the game is paused.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialIndexPanel : AbstractInventoryPanel
{
    [SerializeField]
    private CanvasGroup background;
    [SerializeField]
    private Transform scaleTransform;
    [SerializeField]
    private TutorialList tutorialList;


    public override void GetInfoBubble() { }

    public void OpenAndShowTutorials()
    {
        // Clearing first keeps a reopened panel from holding duplicate bubbles.
        CleanUpAllChildren();
        PopulateWithItems();
        OpenPanel();
    }

    protected override void Start()
    {
        base.Start();
        inputInformation = GameObjectSingleton<InputInformation>.Instance;
        ClosePanel(true);
    }

    public override void PopulateWithItems()
    {
        foreach (TutorialPage tutorialPage in tutorialList.Objects<TutorialPage>())
        {
            var item = Instantiate(itemPrefab, Vector3.zero, Quaternion.identity, content) as TutorialIndexBubble;
            item.ApplyTutorial(tutorialPage);
            spawnedItems.Add(item);
        }

        SetupUnityNavigation();
    }
 
    public override void DisplayBubbleForHighlightedItem() { }

    protected override void AnimatePanel(Boolean expand, Ease ease, float duration, Action callback)
    {
        if (expand)
        {
            SetGameObjectActive(true);
        }

        if (CancelButton != null)
        {
            CancelButton.gameObject.SetActive(expand);
        }

        background.blocksRaycasts = expand;
        background.interactable = expand;

        // Both scale axes get the same 0 or 1, so the content grows to full size on open and
        // shrinks to a point on close.
        int int_expand = expand ? 1 : 0;
        int int_collapse = expand ? 1 : 0;

        scaleTransform.DOKill();
        scaleTransform.DOScale(new Vector3(int_expand, int_collapse, 1.0f), duration).SetEase(ease).SetUpdate(true).OnComplete(delegate
        {
            if (!expand)
            {
                // Deactivation waits for the closing tween, so the shrink stays visible.
                gameObject.SetActive(false);
            }

            if (callback != null)
            {
                callback();
            }
        });
        background.DOKill();
        background.DOFade(int_expand, duration).SetEase(ease).SetUpdate(true);

        OpenStateEvent(expand);
    }

    public override void ClosePanel(Boolean instant = false)
    {
        base.ClosePanel(instant);
        SetPanelExpanded(false, instant);
    }
}
