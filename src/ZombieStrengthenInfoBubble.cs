/*
 * Pausing popup that announces a zombie threat level change. It shows the old and new levels, an
 * increased or decreased marker, the threat display and a new-zombie notification.
 * ThreatLevelChanged, or a higher level predicted for the next wave in OnFinishedReturning, calls
 * ShowBubble after initialDelay. ShowBubble requests a pause, fades the background in, plays the
 * show animation, and later reveals the continue button. Dismiss releases the pause, fades out and
 * calls Reset; lastLevel keeps the last level shown for the next comparison.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ZombieStrengthenInfoBubble : AbstractInfoBubble
{
    [SerializeField]
    private float bubbleStayDuration;
    [SerializeField]
    [Header("Background")]
    private CanvasGroup backgroundPanel;
    [SerializeField]
    private float backgroundFadeDuration;
    [Header("Animation")]
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private float initialDelay = 0.5f;
    [SerializeField]
    private float animationDelay;

    /// <summary>
    /// Trigger hashes are computed once so SetTrigger doesn't hash the string on each call.
    /// </summary>
    private readonly int animTrigger_show = Animator.StringToHash("show");
    private readonly int animTrigger_hide = Animator.StringToHash("hide");

    [Header("TextFields")]
    [SerializeField]
    private TextMeshProUGUI newLevelField;
    [SerializeField]
    private TextMeshProUGUI oldLevelField;

    [Header("Increased / Decreased")]
    [SerializeField]
    private GameObject increasedObject;
    [SerializeField]
    private GameObject decreasedObject;

    [Header("Clickable")]
    [SerializeField]
    private GameObject clickableButton;
    [SerializeField]
    private float clickableDelay;
    [SerializeField]
    private CanvasGroup continueText;
    [SerializeField]
    private float continueTextFadeDuration;

    [SerializeField]
    private ZombieThreatDisplay threatDisplay;
    [SerializeField]
    private ZombieProgressionNotification zombieNotification;

    private int lastLevel;
    private RAGameManager gameManager;
    private ZombieThreatManager threatManager;
    private SurvivorTruckDispatcher truckDispatcher;

    private PauseManager pauseManager;

    private bool retrievedInitial = false;

    protected override void Awake()
    {
        base.Awake();
        threatManager = GameObjectSingleton<ZombieThreatManager>.Instance;
        gameManager = RAGameManager.FindInstance();
        // Seeds lastLevel with the starting level so the first change is compared against it.
        lastLevel = threatManager.ZombieThreatLevel;

        threatManager.ThreatLevelChanged += OnThreatLevelChanged;
        pauseManager = GameObjectSingleton<PauseManager>.Instance;
    }

    private void OnThreatLevelChanged(int level)
    {
        DOVirtual.DelayedCall(initialDelay, () =>
        {
            ShowBubble(level);
        });
    }

    protected override void Start()
    {
        base.Start();
        // Puts the bubble into its hidden, non-blocking state.
        Reset();
    }

    private void OnDestroy()
    {
        threatManager.ThreatLevelChanged -= OnThreatLevelChanged;

        if (truckDispatcher != null)
        {
            truckDispatcher.OnFinishedDispatching -= OnFinishedDispatching;
            truckDispatcher.OnFinishedReturning -= OnFinishedReturning;
        }

        if (pauseManager != null)
        {
            // Releases this object's pause request so destroying it while shown doesn't leave the
            // game paused.
            pauseManager.RemovePauseRequest(this);
        }
    }

    private void OnFinishedDispatching()
    {
    }

    private void OnFinishedReturning()
    {
        // For wave 4 this compares the threat level of wave 5 with that of wave 4 and shows the
        // bubble only if it rises.
        int dayAfter = this.gameManager.WaveInfo.WaveNumber + 1;
        int nextLevel = threatManager.GetThreatLevelForWave(dayAfter);

        if (nextLevel > threatManager.GetThreatLevelForWave(this.gameManager.WaveInfo.WaveNumber))
        {
            DOVirtual.DelayedCall(initialDelay, () =>
            {
                ShowBubble(nextLevel);
            });
        }
    }

    private void Reset()
    {
        clickableButton.SetActive(false);
        backgroundPanel.blocksRaycasts = false;
        backgroundPanel.interactable = false;
        backgroundPanel.alpha = 0f;
        continueText.alpha = 0f;
        animator.SetTrigger(animTrigger_hide);
    }

    private void ShowBubble(int newLevel)
    {
        pauseManager.RequestPause(this);

        threatDisplay.Refresh(newLevel);
        // Levels are zero-based, so level 2 displays as "3".
        newLevelField.text = (newLevel + 1).ToString();
        oldLevelField.text = (lastLevel + 1).ToString();

        // An equal level counts as increased.
        increasedObject.SetActive(newLevel >= lastLevel);
        decreasedObject.SetActive(newLevel < lastLevel);

        SetTarget(transform.position);

        backgroundPanel.blocksRaycasts = true;
        backgroundPanel.interactable = true;

        // These tweens use unscaled time because the pause requested above may stop scaled time.
        backgroundPanel.DOFade(1f, backgroundFadeDuration).SetEase(Ease.InOutSine).SetUpdate(true);
        DOVirtual.DelayedCall(animationDelay, () =>
        {
            animator.SetTrigger(animTrigger_show);
        }).SetUpdate(true);
        zombieNotification.ShowNewZombieForLevel(threatManager.GetThreatIteration());

        // The continue button appears only after clickableDelay, so the popup can't be dismissed
        // right away.
        DOVirtual.DelayedCall(clickableDelay, () =>
        {
            clickableButton.SetActive(true);
            continueText.DOFade(1f, continueTextFadeDuration).SetEase(Ease.InOutSine).SetUpdate(true);
        }).SetUpdate(true);

        // Updated last, so the fields above show the previous level as old.
        lastLevel = newLevel;
    }

    public void Dismiss()
    {
        pauseManager.RemovePauseRequest(this);

        clickableButton.SetActive(false);
        Hide();

        zombieNotification.CleanUp();

        // Raycasts stay blocked while the background fades out; Reset turns them off once the fade
        // completes.
        backgroundPanel.blocksRaycasts = true;
        backgroundPanel.interactable = true;
        backgroundPanel.DOFade(0f, backgroundFadeDuration).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            Reset();
        }).SetUpdate(true);
    }

    /// <summary>
    /// Nothing is cached for this bubble, so there is nothing to apply.
    /// </summary>
    public override void ApplyCachedInformation()
    {

    }
}
