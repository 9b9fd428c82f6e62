/*
 * Button that queues a tutorial page with the tutorial manager, anchored at bubbleOrigin or, with
 * useCamSpaceProxy, at a RectTransform placed on bubbleOrigin's screen position. It hides itself
 * for good once the page is read. Until then it follows a hiding panel's open state: shown while
 * the panel is closed, or while it is open when panelMustBeClosed is false.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

public class TutorialButton : MonoBehaviour
{
    [SerializeField]
    private TutorialPage tutorial;
    [SerializeField]
    private Transform bubbleOrigin;
    [SerializeField]
    private Boolean panelMustBeClosed = true;
    [SerializeField]
    private AbstractExpandablePanel hidingPanel;
    [SerializeField]
    private Boolean useCamSpaceProxy = false;

    private RectTransform cameraSpaceProxy;
    private OldTutorialManager tutorialManager;
    private Boolean tutorialFinished;

    void Start()
    {
        if (hidingPanel != null)
        {
            hidingPanel.OnOpenStateChanged += OnHidingPanelOpenStateChanged;
        }
    }

    void OnDestroy()
    {
        if (hidingPanel != null)
        {
            hidingPanel.OnOpenStateChanged -= OnHidingPanelOpenStateChanged;
        }
    }

    void OnEnable()
    {
        if (tutorial.HasBeenRead)
        {
            HideButton();
        }
        else
        {
            // OnDisable unsubscribes again, so enable and disable cycles keep a single HideButton
            // subscription.
            tutorial.OnTutorialFinished += HideButton;
        }
    }

    void OnDisable()
    {
        if (tutorial != null)
        {
            tutorial.OnTutorialFinished -= HideButton;
        }
    }

    public void HandlePress()
    {
        Transform bubbleTransform = bubbleOrigin;
        if (useCamSpaceProxy)
        {
            if (cameraSpaceProxy == null)
            {
                // The proxy is created once and reused; each press only moves it to the current
                // screen point.
                cameraSpaceProxy = new GameObject(gameObject.name + " camera space proxy").AddComponent<RectTransform>();
            }
            cameraSpaceProxy.position = Camera.main.WorldToScreenPoint(bubbleOrigin.transform.position);
            bubbleTransform = cameraSpaceProxy;
        }

        tutorialManager = FindObjectOfType<OldTutorialManager>();
        tutorialManager.QueueTutorial(tutorial, bubbleTransform);
    }

    private void HideButton()
    {
        gameObject.SetActive(false);
        // Once set, later panel open or close changes can no longer bring the button back.
        tutorialFinished = true;
    }

    private void HideButtonTemporary()
    {
        gameObject.SetActive(false);
    }

    private void OnHidingPanelOpenStateChanged(Boolean state)
    {
        if (tutorialFinished)
        {
            return;
        }

        OnlyShowDuringGuiState onlyShow = GetComponent<OnlyShowDuringGuiState>();
        // A button that its OnlyShowDuringGuiState currently hides stays hidden whatever the panel
        // does.
        if (onlyShow != null && !onlyShow.isBeingShown)
        {
            return;
        }

        if (panelMustBeClosed)
        {
            gameObject.SetActive(!state);
        }
        else
        {
            gameObject.SetActive(state);
        }
    }
}
