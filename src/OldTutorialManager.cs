/*
 * Shows tutorial pages one at a time in a shared bubble over a darkening background. QueueTutorial
 * stores each page and its anchor as an action, and CheckQueue runs the next one only when no page
 * is showing. Pages link through followingTutorial: HandleNextButton moves along a chain on the
 * same anchor and starts the next queued chain when a chain ends. Read pages are collected and
 * marked read only once the queue is empty, and then the overlay is dismissed. While a page shows,
 * the game is paused and pausing is locked.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OldTutorialManager : MonoBehaviour
{
    [SerializeField]
    private float noClickDutation = 0.5f;
    [SerializeField]
    private CanvasGroup backgroundPanel;
    [SerializeField]
    private PanelTweenSetting backgroundTween;
    [SerializeField]
    private GameObject button;

    private TutorialInfoBubble bubble;
    private TutorialPage currentPage;
    private Transform currentPageAnchor;

    private List<Action> queuedActions = new List<Action>();

    private List<TutorialPage> pagesToMarkFinished = new List<TutorialPage>();

    /// <summary>
    /// The page number and total shown in the bubble, counted within the current chain.
    /// </summary>
    private int currentPageNumber;
    private int currentPageNumberMax;

    private bool nextButtonEnabled;

    private void Start()
    {
        bubble = FindObjectOfType<TutorialInfoBubble>();

        // Starts hidden; this also unpauses the game and unlocks pausing.
        DismissTutorial();
    }

    public void QueueTutorial(TutorialPage tutorialPage, Transform anchor)
    {
        var action = new Action(() => ShowTutorialBubble(tutorialPage, anchor));
        queuedActions.Add(action);
        CheckQueue();
    }

    private void CheckQueue()
    {
        if (currentPage == null)
        {
            if (queuedActions.Count == 0)
            {
                // Pages are marked read only once every queued chain has been shown.
                foreach (var page in pagesToMarkFinished)
                    page.MarkAsRead();
                pagesToMarkFinished.Clear();

                DismissTutorial();
            }
            else
            {
                var nextAction = queuedActions[0];
                // Takes the oldest queued action, so queued tutorials run first in, first out.
                queuedActions.Remove(nextAction);
                nextAction?.Invoke();
            }
        }
    }

    private void ShowTutorialBubble(TutorialPage tutorialPage, Transform anchor)
    {
        // A null currentPage means a new chain is starting. For chain A→B→C the maximum is 3 and
        // the pages show 1, 2 and 3 of 3.
        if(currentPage == null)
        {
            CalculatePageNumbers(tutorialPage);
            currentPageNumber = 1;
        } else
        {
            currentPageNumber++;
        }

        var pauseManager = GameObjectSingleton<PauseManager>.Instance;
        pauseManager.DisabledPausing = true;
        pauseManager.SetPaused(true);

        nextButtonEnabled = false;

        currentPageAnchor = anchor;
        currentPage = tutorialPage;
        ShowBackground();
        bubble.SetCachedTutorial(tutorialPage, currentPageNumber, currentPageNumberMax);
        bubble.SetTarget(anchor.position);

        // Next stays ignored for noClickDutation seconds after each page appears.
        DOVirtual.DelayedCall(noClickDutation, () => {
            nextButtonEnabled = true;
        });
    }

    private void CalculatePageNumbers(TutorialPage tutorialPage)
    {
        currentPageNumberMax = 1;
        var page = tutorialPage;

        while(page.followingTutorial != null)
        {
            currentPageNumberMax++;
            page = page.followingTutorial;
        }
    }

    private void ShowBackground()
    {
        button.SetActive(true);
        backgroundPanel.interactable = true;
        backgroundPanel.blocksRaycasts = true;

        // SetUpdate(true) runs the fade on unscaled time, since the game is paused at this point.
        backgroundPanel.DOFade(1f, backgroundTween.ExpandingDuration).SetEase(backgroundTween.ExpandingEase).SetUpdate(true);
    }

    public void DismissTutorial()
    {
        currentPage = null;

        var pauseManager = GameObjectSingleton<PauseManager>.Instance;
        pauseManager.DisabledPausing = false;
        pauseManager.SetPaused(false);

        backgroundPanel.interactable = false;
        backgroundPanel.blocksRaycasts = false;

        backgroundPanel.DOFade(0f, backgroundTween.ShrinkingDuration).SetEase(backgroundTween.ShrinkingEase).SetUpdate(true);
        bubble.Hide();
        button.SetActive(false);
    }

    public void HandleNextButton()
    {
        if (!nextButtonEnabled)
            return;

        if (currentPage == null)
            return;

        // Each page is recorded as read even when the chain continues.
        pagesToMarkFinished.Add(currentPage);

        if (currentPage.followingTutorial != null)
        {
            ShowTutorialBubble(currentPage.followingTutorial, currentPageAnchor);
        }
        else
        {
            // currentPage is cleared first, otherwise CheckQueue would not start the next queued
            // tutorial.
            currentPage = null;
            CheckQueue();
        }
    }
}
