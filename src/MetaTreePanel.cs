/*
 * Shows the node tree for the current run specialization. Opening the panel builds one toggle per
 * specialization and starts listening for specialization changes. Each change clears and respawns
 * the nodes, fades the view in, then scrolls to the first node, waiting for the spec tutorial if
 * it is unfinished. The sibling MetaUnlocksPanel is watched through its open-state event and
 * IsExpanded, so scrolling and path switching only happen while it is closed. Confirming runs the
 * callback passed to OpenWithCallback, at once or after a warning popup when a saved run exists,
 * and ClosePanel undoes the subscription made by OpenPanel.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displays all meta nodes for a currently selected specialization
/// </summary>
public sealed class MetaTreePanel : AbstractFadingInventoryPanel
{
	[SerializeField]
	private MetaUnlocksPanel unlocksPanel = default;
	[SerializeField]
	private CanvasGroup viewCanvasGroup = default;
	[SerializeField]
	private ScrollRect scrollRect = default;
	[SerializeField]
	private GameObject chaosDescriptionObject = default;
	[SerializeField]
	private MetaTreeNode nextUnlockPreview = default;
	[SerializeField]
	private RunPersistencyManager persistency = default;

	[Header("Prefabs")]
	[SerializeField]
	private MetaTreeNode standardNodePrefab = default;
	[SerializeField]
	private MetaTreeNode signatureNodePrefab = default;
	[SerializeField]
	private MetaTreeNode modifierNodePrefab = default;

	[Header("Specialization Toggles")]
	[SerializeField]
	private RunSpecializationList runSpecializationList = default;
	[SerializeField]
	private ToggleGroup toggleGroup = default;
	[SerializeField]
	private MetaTreePathToggle togglePrefab = default;
	[SerializeField]
	private Transform toggleContainer = default;
	[SerializeField]
	private Image specColorBar = default;

	[Header("Buttons")]
	[SerializeField]
	private GameObject confirmButton = default;
	[SerializeField]
	private GameObject cancelButton = default;
	[SerializeField]
	private GameObject changePagesContainer = default;

	private RunSpecialization runSpecialization;
	private RunSpecializationSelection runManager;
	private TutorialManager tutorialManager;
	private DefaultControllerButtonSelector buttonSelector;
	/// <summary>
	/// The start action handed in by OpenWithCallback runs once on confirm and is then cleared, so
	/// a later confirm without a new call does nothing.
	/// </summary>
	private System.Action OnStartClick;
	/// <summary>
	/// Input action ids for the left and right path buttons, read in Update.
	/// </summary>
	private readonly int selectLeftPathButton = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.SelectLeftPath);
	private readonly int selectRightPathButton = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.SelectRightPath);

	[SerializeField]
	private float tutorialDelay = 0.5f;
	public List<MetaTreePathToggle> SpawnedToggles => this.spawnedToggles;
	public MetaTreePathToggle SelectedToggle { get; set; }
	private readonly List<MetaTreePathToggle> spawnedToggles = new List<MetaTreePathToggle>();

	/// <summary>
	/// Whether the player clicked the confirm button (true) or the cancel button (false)
	/// in the last session.
	/// </summary>
	public bool Confirmed;

	/// <summary>
	/// Holds whichever scroll or pending snap delay is active, so each new snap can kill the
	/// previous one before starting.
	/// </summary>
	private Tween scrollTween;

	public override void GetInfoBubble()
	{
		this.InfoBubble = FindObjectOfType<EncyclopediaInfoBubble>();
	}

	protected override void Awake()
	{
		base.Awake();
		this.runManager = GameObjectSingleton<RunSpecializationSelection>.Instance;
		this.unlocksPanel.OnOpenStateChanged += OnUnlockPanelStateChanged;
		this.buttonSelector = GameObjectSingleton<DefaultControllerButtonSelector>.Instance;

		// Starting closed also removes this panel from the button selector's disablers and drops
		// any specialization handler.
		this.ClosePanel(instant: true);
	}

	private void OnDestroy()
	{
		if (this.runManager != null)
		{
			this.runManager.OnSpecializationChanged -= SelectSpecialization;
		}
		if (this.unlocksPanel != null)
		{
			this.unlocksPanel.OnOpenStateChanged -= OnUnlockPanelStateChanged;
		}
	}

	/// <summary>
	/// Runs when the unlocks panel opens or closes. Only a close, while this panel is open with its
	/// toggles shown, triggers the snap.
	/// </summary>
	private void OnUnlockPanelStateChanged(bool unlockPanelState)
	{
		if (!unlockPanelState && this.IsExpanded && this.toggleContainer.gameObject.activeInHierarchy)
		{
			this.CheckForSnapToHighestUnlock();
		}
	}

	/// <summary>
	/// Opens the spec panel, and tells it what to do with the start button at the bottom
	/// Callback will be invoked when the player clicks the Play button and the panel is closed
	/// </summary>
	public void OpenWithCallback(System.Action _OnStartClick)
	{
		this.OnStartClick = _OnStartClick;
		this.confirmButton.SetActive(value: true);
		this.cancelButton.SetActive(value: true);
		this.changePagesContainer.SetActive(value: true);
		this.toggleContainer.gameObject.SetActive(true);
		this.OpenPanel();
	}

	public override void OpenPanel()
	{
		base.OpenPanel();
		this.Confirmed = false;
		// Each OpenPanel adds this handler and ClosePanel removes it, so opens and closes must be
		// paired to avoid duplicate calls.
		this.runManager.OnSpecializationChanged += SelectSpecialization;

		this.GenerateToggles();
	}

	/// <summary>
	/// Object.Destroy takes effect at the end of the frame, so the old toggles stay in the
	/// container until then, while the list is emptied at once.
	/// </summary>
	public void CleanUpToggles()
	{
		foreach (Transform t in this.toggleContainer)
		{
			Object.Destroy(t.gameObject);
		}
		this.spawnedToggles.Clear();
	}

	public void GenerateToggles()
	{
		this.CleanUpToggles();

		int index = 0;
		// Each toggle's Index matches its position in spawnedToggles, which Update uses to find
		// the neighbour on either side.
		foreach (RunSpecialization spec in this.runSpecializationList.Objects<RunSpecialization>())
		{
			MetaTreePathToggle toggle = GameObject.Instantiate(this.togglePrefab,
				Vector3.zero, Quaternion.identity, this.toggleContainer);

			toggle.SetSpecialization(spec, this.toggleGroup);

			// Only the toggle for the current specialization starts on.
			if (spec == this.runManager.CurrentRunSpecialization)
			{
				toggle.StartIsOn = true;
			}

			toggle.Index = index;
			this.spawnedToggles.Add(toggle);

			index++;
		}

		// Builds the nodes for the current specialization right after the toggles.
		this.SelectSpecialization(runManager.CurrentRunSpecialization);
	}

	public void SelectSpecialization(RunSpecialization _runSpecialization)
	{
		if (_runSpecialization == null)
		{
			return;
		}

		this.runSpecialization = _runSpecialization;
		// Killing the running fade before zeroing alpha makes rapid switches restart the fade-in
		// from hidden.
		this.viewCanvasGroup.DOKill();
		this.viewCanvasGroup.alpha = 0;
		this.InfoBubble.Hide();

		this.CleanUpAllChildren();
		this.PopulateWithItems();

		this.viewCanvasGroup
			.DOFade(1f, 0.4f)
			.SetEase(Ease.InSine)
			.OnComplete(() =>
			{
				// The snap waits for the fade to end and is skipped while the unlocks panel is
				// open or the toggles are hidden.
				if (!this.unlocksPanel.IsExpanded && this.toggleContainer.gameObject.activeInHierarchy)
				{
					this.CheckForSnapToHighestUnlock();
				}
			});

		this.chaosDescriptionObject.SetActive(_runSpecialization is ChaosRunSpecialization);

		this.specColorBar.color = runSpecialization.SpecializationColor;
	}

	/// <summary>
	/// Reads CurrentRunSpecialization from the singleton again, so it shows that specialization
	/// even if a different one was passed to SelectSpecialization. Nodes spawn in order: initials,
	/// then available boosts, then available modifiers.
	/// </summary>
	public override void PopulateWithItems()
	{
		RunSpecializationSelection runManager = GameObjectSingleton<RunSpecializationSelection>.Instance;
		runSpecialization = runManager.CurrentRunSpecialization;

		// Starting with 2 as we count the bonus items too
		int index = 2 - runSpecialization.Initials.Length;

		List<ScriptableObject> unlockableList = new List<ScriptableObject>();
		unlockableList.AddRange(runSpecialization.Initials);

		// No need to display things that are not still available
		IEnumerable<AbstractCharacterBoostEffect> boosts = runSpecialization.Unlockables
			.Select(t => t as AbstractCharacterBoostEffect)
			.Where(t => runSpecialization.IsAvailable(t));

		IEnumerable<AbstractRunModifier> modifiers = runSpecialization.Unlockables
			.Select(t => t as AbstractRunModifier)
			.Where(t => runSpecialization.IsAvailable(t));

		unlockableList.AddRange(boosts);
		unlockableList.AddRange(modifiers);

		foreach (ScriptableObject unlockableObjects in unlockableList)
		{
			// Boosts and modifiers use the modifier prefab, other signature or initial items use
			// the signature prefab, and the rest, including null entries, use the standard prefab.
			bool isABoostOrModifier = unlockableObjects != null &&
				(unlockableObjects is AbstractRunModifier || unlockableObjects is AbstractCharacterBoostEffect);
			bool isInitial = runSpecialization.IsInitial(unlockableObjects);
			bool isSignature = unlockableObjects != null && (runSpecialization.IsSignature(unlockableObjects) || isInitial);

			MetaTreeNode spawnedItem = GameObject.Instantiate(isABoostOrModifier ? this.modifierNodePrefab 
								: (isSignature ? this.signatureNodePrefab : this.standardNodePrefab), 
								Vector3.zero, Quaternion.identity, this.content);
			spawnedItem.ApplyItem(unlockableObjects, this.runSpecialization, index);

			if (isABoostOrModifier)
			{
				// Boosts and modifiers get their encyclopedia name as the node label.
				spawnedItem.SetItemName((unlockableObjects as IEncyclopediaEntry).Name);
			}

			this.spawnedItems.Add(spawnedItem);

			if (runSpecialization.IsInitial(unlockableObjects))
			{
				spawnedItem.TrySetAsStartingItem();
			}

			index++;
		}

		// Setup preview item

		if (runSpecialization.CurrentLevel >= runSpecialization.Unlockables.Length)
		{
			// All unlocked
			this.nextUnlockPreview.gameObject.SetActive(false);
		}
		else
		{
			this.nextUnlockPreview.gameObject.SetActive(true);
			ScriptableObject nextItem = runSpecialization.Unlockables[runSpecialization.CurrentLevel - 1];
			this.nextUnlockPreview.ApplyItem(nextItem, this.runSpecialization, 0, true);
		}

		// Marks the first spawned node, which is an initial when any exist, before navigation is
		// wired up.
		if (this.spawnedItems.Count > 0)
		{
			(this.spawnedItems[0] as MetaTreeNode).SetAsFirstNode();
		}

		this.SetupUnityNavigation();
	}

	/// <summary>
	/// Checks if the tutorial is already complete. Defers to later moment if not
	/// if is already complete, calls SnapTofirstUnlock
	/// </summary>
	public void CheckForSnapToHighestUnlock()
	{
		if (TutorialManager.IsSpecTutorialComplete)
		{
			this.SnapToFirstUnlock();
		}
		else
		{
			this.tutorialManager = GameObjectSingleton<TutorialManager>.Instance;
			this.tutorialManager.OnSpecTutorialComplete += this.SnapToFirstUnlock;
		}
	}

	/// <summary>
	/// Scrolls the unlock panel to show the first item, to give context and to indicate that there is more to the left
	/// </summary>
	public void SnapToFirstUnlock()
	{
		// Any earlier scroll or delay is stopped, and the tutorial handler is removed so each
		// subscription triggers the snap once.
		this.scrollTween?.Kill();

		if(this.tutorialManager != null)
		{
			this.tutorialManager.OnSpecTutorialComplete -= this.SnapToFirstUnlock;
		}

		int index = 0;
		// The snap runs 0.05 s later and always targets spawnedItems[0]. With a joystick that node
		// is also selected, so controller navigation starts there.
		this.scrollTween = DOVirtual.DelayedCall(0.05f, () =>
		{
			if(this.inputInformation.UsingJoystick)
			{
				this.spawnedItems[index].MyButton.Select();
			}
			this.SnapToNode(spawnedItems[index], 0.05f);
		}, true)
			.SetUpdate(false);
	}

	/// <summary>
	/// Scrolls the unlock panel to make this skill visible (when its off-screen)
	/// </summary>
	public void SnapToNode(AbstractSelectableIcon icon, float speedOverride = 0f)
	{
		// A zero override means the default 0.2 s, and SnapToFirstUnlock passes 0.05 s. The tween
		// moves the ScrollRect's normalized position to the value that brings the icon's
		// RectTransform into view.
		float duration = speedOverride != 0f ? speedOverride : 0.2f;
		this.scrollTween?.Kill();
		this.scrollTween = scrollRect
			.DONormalizedPos(scrollRect.GetSnapToPositionToBringChildIntoView(icon.GetComponent<RectTransform>()), duration)
			.SetEase(Ease.OutCubic);
	}

	public override void DisplayBubbleForHighlightedItem()
	{
		MetaTreeNode highlightedNode = (this.highlightedItem as MetaTreeNode);
		EncyclopediaInfoBubble encyclopediaInfoBubble = this.InfoBubble as EncyclopediaInfoBubble;

		encyclopediaInfoBubble.SetTarget(highlightedNode.bubbleAnchorPoint.position);
		encyclopediaInfoBubble.CacheEncyclopediaEntry(highlightedNode.MyObject as IEncyclopediaEntry);
		encyclopediaInfoBubble.SetCachedTrackingPoint(highlightedNode.bubbleAnchorPoint);
		encyclopediaInfoBubble.SetCachedShowTypeBadge();

		// Nodes that are neither available nor initial show the bubble with a forced lock.
		if (!(this.runSpecialization.IsAvailable(highlightedNode.MyObject) || this.runSpecialization.IsInitial(highlightedNode.MyObject)))
		{
			encyclopediaInfoBubble.SetCachedForcedLock();
		}
	}

	public override void HandleCancelButton()
	{
		this.ClosePanel();
	}

	/// <summary>
	/// With no saved run to continue, the callback runs at once. Otherwise it runs only if the
	/// player accepts the warning prompt.
	/// </summary>
	public void HandleConfirmButton()
	{
		if(!this.persistency.IsThereRunToContinue())
		{
			this.InvokeConfirmButtonCallback();
			return;
		}

		Popup prompt = Popup.Instance;
		prompt.SetText("interface/warning", "interface/run_progress_loose", true);
		prompt.ShowPrompt(() =>
		{
			this.InvokeConfirmButtonCallback();
		});
	}

	/// <summary>
	/// Confirmed is set before ClosePanel, so code reacting to the close already sees it. The
	/// callback is cleared after use.
	/// </summary>
	private void InvokeConfirmButtonCallback()
	{
		this.Confirmed = true;
		this.ClosePanel();

		this.OnStartClick?.Invoke();
		this.OnStartClick = null;
	}

	public override void ClosePanel(bool instant = false)
	{
		base.ClosePanel(instant);
		// Closing removes this panel from the disablers and lets the button selector pick a
		// default selection again.
		if(this.buttonSelector != null)
		{
			this.buttonSelector.Disablers.Remove(this);
			this.buttonSelector.CheckForDefaultSelection();
		}

		if (this.runManager != null)
		{
			this.runManager.OnSpecializationChanged -= SelectSpecialization;
		}

		this.SetPanelExpanded(false, instant);
	}

	/// <summary>
	/// Left empty, so selecting a node does nothing here.
	/// </summary>
	public override void SelectItem(AbstractSelectableIcon item)
	{
	}

	/// <summary>
	/// Path switching works only while this panel is open and the unlocks panel is closed. It stops
	/// at either end instead of wrapping, and it skips a move whose neighbour toggle is not
	/// interactable.
	/// </summary>
	private void Update()
	{
		if (IsExpanded && !this.unlocksPanel.IsExpanded)
		{
			if(inputInformation.GetButtonDown(this.selectLeftPathButton))
			{
				if(this.SelectedToggle.Index > 0 && this.spawnedToggles[this.SelectedToggle.Index - 1].MyToggle.interactable)
				{
					this.spawnedToggles[this.SelectedToggle.Index - 1].SelectToggle();
				}
			}
			if (inputInformation.GetButtonDown(this.selectRightPathButton))
			{
				if (this.SelectedToggle.Index < this.spawnedToggles.Count - 1 && this.spawnedToggles[this.SelectedToggle.Index + 1].MyToggle.interactable)
				{
					this.spawnedToggles[this.SelectedToggle.Index + 1].SelectToggle();
				}
			}
		}
	}
}
