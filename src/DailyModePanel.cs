/*
 * Drives the daily run panel. Until the controller delivers information, it shows a connecting
 * message with a countdown. If the information's version is newer than the client's, it shows a
 * version error. Otherwise it lists item, power, start skin and modifier icons, plus a boss image
 * chosen from the run seed and the difficulty's cassette and stamp sprites. Awake subscribes to
 * the timeout ticks for the panel's whole lifetime, while the information event is subscribed only
 * between OpenPanel and ClosePanel. Confirming starts the daily game, with a popup asking first
 * when a saved run would be lost.
 */
using Rewired;

using TMPro;

using UnityEngine;
using UnityEngine.UI;
using RogueArchitect.Save;

public sealed class DailyModePanel : AbstractFadingInventoryPanel
{
    [SerializeField]
    private GameObject newRunButton;

    [SerializeField]
    private GameObject mainPanel;
    [SerializeField]
    private TextMeshProUGUI connectingMessage;
    [SerializeField]
    private GameObject connectionErrorMessage;
    [SerializeField]
    private GameObject versionErrorMessage;
    [SerializeField]
    private GameObject ReconnectButton;
    [SerializeField]
    private RunPersistencyManager persistency;

    [Header("Run Items")]
    [SerializeField]
    private DailyModeIcon characterPrefab;
    [SerializeField]
    private DailyModeIcon baseItemPrefab;
    [SerializeField]
    private DailyModeIcon powerPrefab;
    [SerializeField]
    private DailyModeIcon modifierPrefab;
    [SerializeField]
    private Transform characterContainer;
    [SerializeField]
    private Transform baseItemsContainer;
    [SerializeField]
    private Transform powersContainer;
    [SerializeField]
    private Transform modifierContainer;

    [Header("Boss")]
    [SerializeField]
    private GenericSpawnEvent bossReference;
    [SerializeField]
    private Image bossField;

    [Header("Cassette")]
    [SerializeField]
    private Image casseteField;
    [SerializeField]
    private Image difficultyStampField;

    /// <summary>
    /// The controller singleton, cached in Awake. It supplies the timeout ticks, the information
    /// event and the client version.
    /// </summary>
    private DailyModeController dailyController;


    public override void GetInfoBubble()
    {
        InfoBubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<EncyclopediaInfoBubble>();
    }

    protected override void Awake()
    {
        base.Awake();
        SingletonLookup lookup = GameObjectSingleton<SingletonLookup>.Instance;
        DailyModePanel panel = lookup.InstanceOfType<DailyModePanel>();

        dailyController = GameObjectSingleton<DailyModeController>.Instance;
        // This handler is removed only in OnDestroy, so ticks arrive while the panel is closed
        // too. OnConnectionAttemptUpdated ignores them unless the panel is expanded.
        dailyController.ConnectionTimeout.OnTimerUpdated += OnConnectionAttemptUpdated;
    }
    protected override void Start()
    {
        base.Start();
        // Starts the panel hidden without a fade.
        ClosePanel(true);

    }

    private void OnDestroy()
    {
        if (dailyController != null)
        {
            dailyController.DailyInformationReceived -= RecievedDailyInformation;
            dailyController.ConnectionTimeout.OnTimerUpdated -= OnConnectionAttemptUpdated;
        }
    }

    public override void OpenPanel()
    {
        base.OpenPanel();

        StartConnectionAttempt();

        // Paired with the removal in ClosePanel, so information that arrives while the panel is
        // closed does not rebuild its content.
        dailyController.DailyInformationReceived += RecievedDailyInformation;
        // Replays information fetched before the panel opened. Null information hides the main
        // panel and the new run button.
        RecievedDailyInformation(dailyController.CurrentDailyModeInformation);

        LeaderboardUi leaderboard = GetComponentInChildren<LeaderboardUi>();
        if (leaderboard != null) { leaderboard.displayScoreForCurrentSelection(); }
    }

    private void StartConnectionAttempt()
    {
        // Shows the current countdown right away instead of waiting for the next tick.
        OnConnectionAttemptUpdated(dailyController.ConnectionTimeout.AttemptTime);
    }

    private void FinishConnectionAttempt()
    {
        ReconnectButton.SetActive(false);
        connectionErrorMessage.SetActive(false);
        connectingMessage.gameObject.SetActive(false);
    }

    private void OnConnectionAttemptUpdated(int time)
    {
        // Once information exists or the panel is collapsed, ticks leave the messages alone.
        if (dailyController.CurrentDailyModeInformation != null || !IsExpanded)
        {
            return;
        }

        // Example: time 5 shows the timeout text with 5 filled in and no error. Time 0 shows the
        // plain connecting text together with the error and the reconnect button.
        bool failed = time <= 0;

        connectionErrorMessage.SetActive(failed);
        connectingMessage.gameObject.SetActive(true);
        if (failed) //Make sure that we dont leave "0" displayed
        {
            connectingMessage.text = Loca.Get("interface/daily_mode_connecting");
        }
        else
        {
            connectingMessage.text = string.Format(Loca.Get("interface/daily_mode_connecting_withTimeOut"), time);
        }

        ReconnectButton.SetActive(failed);
    }

    private void RecievedDailyInformation(DailyModeInformation info)
    {
        // Without information the connecting messages are left as the timer last set them, and
        // only the content and the start button are hidden.
        bool hasInformation = info != null;
        mainPanel.SetActive(hasInformation);
        newRunButton.SetActive(hasInformation);
        versionErrorMessage.SetActive(false);

        if (!hasInformation)
        {
            return; //transfer issue most likley
        }

        FinishConnectionAttempt();
        // Example: version 3 with client code 2 hides the content and shows the version error,
        // while equal versions pass.
        bool hasCorrectVersion = info.version <= dailyController.ClientVersionCode;
        mainPanel.SetActive(hasCorrectVersion);
        newRunButton.SetActive(hasCorrectVersion);
        connectionErrorMessage.SetActive(false);
        versionErrorMessage.SetActive(!hasCorrectVersion);

        if (!hasCorrectVersion)
        {
            return; //do not mix with below
        }

        //Clear old data
        foreach (Transform child in baseItemsContainer)
        {
            // Destroy takes effect at the end of the frame, so old icons remain children until
            // then, alongside the new ones added below.
            Destroy(child.gameObject);
        }
        foreach (Transform child in powersContainer)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in modifierContainer)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in characterContainer)
        {
            Destroy(child.gameObject);
        }

        // Items, powers and start skins are read from the controller's current information, while
        // modifiers, seed and difficulty come from the info argument.
        foreach (BaseItemDefinition itemDef in GameObjectSingleton<DailyModeController>.Instance.CurrentDailyModeInformation.Items)
        {
            DailyModeIcon itemDisplay = Instantiate(baseItemPrefab, baseItemsContainer);
            itemDisplay.Apply(itemDef);
        }
        foreach (SpecialPowerDefinition powerDef in GameObjectSingleton<DailyModeController>.Instance.CurrentDailyModeInformation.Powers)
        {
            DailyModeIcon powerDisplay = Instantiate(powerPrefab, powersContainer);
            powerDisplay.Apply(powerDef);
        }
        foreach (CharacterSkinDefinition characterDef in GameObjectSingleton<DailyModeController>.Instance.CurrentDailyModeInformation.StartSkins)
        {
            DailyModeIcon characterDisplay = Instantiate(characterPrefab, characterContainer);
            characterDisplay.Apply(characterDef);
        }
        foreach (IDailyModifier modifier in info.DailyModifiers)
        {
            DailyModeIcon modifierDisplay = Instantiate(modifierPrefab, modifierContainer);
            modifierDisplay.Apply(modifier);
        }
        // The boss shown is the first spawn the spawn event gives for the daily seed. The field is
        // hidden when that object has no IEnemy component.
        IEnemy bossEnemy = bossReference.GetFirstSpawnFromSeed(info.seed).GetComponent<IEnemy>();
        if (bossEnemy != null)
        {
            bossField.sprite = bossEnemy.TypeStats.Icon;
            bossField.gameObject.SetActive(true);
            // Resizes the image to the sprite's pixel size. The difficulty stamp below is not
            // resized.
            bossField.SetNativeSize();
        }
        else
        {
            bossField.gameObject.SetActive(false);
        }


        casseteField.sprite = info.difficulty.DailyModeCassete;
        casseteField.SetNativeSize();
        difficultyStampField.sprite = info.difficulty.DailyModeStamp;
    }

    /// <summary>
    /// Empty: the content is built in RecievedDailyInformation instead.
    /// </summary>
    public override void PopulateWithItems()
    {
    }

    public override void DisplayBubbleForHighlightedItem()
    {
    }

    public override void HandleCancelButton()
    {
        ClosePanel();
    }

    public void HandleConfirmButton()
    {
        // The prompt's callback starts the run only if the player confirms.
        if (!persistency.IsThereRunToContinue())
        {
            StartDailyRun();
        }
        else
        {
            Popup popup = Popup.Instance;
            popup.SetText("interface/warning", "interface/run_progress_loose", true);
            popup.ShowPrompt(() => StartDailyRun());
        }
    }

    private void StartDailyRun()
    {
        // FindObjectOfType searches the loaded scene on every call.
        FindObjectOfType<MainMenuController>().StartDailyGame();
        ClosePanel();
    }

    public override void ClosePanel(bool instant = false)
    {
        base.ClosePanel(instant);
        // Also collapses the panel and drops the information subscription, which stops the
        // rebuilds until the next OpenPanel.
        SetPanelExpanded(false, instant);
        if (dailyController != null) { dailyController.DailyInformationReceived -= RecievedDailyInformation; }
    }

    public override void SelectItem(AbstractSelectableIcon item)
    {
    }
}
