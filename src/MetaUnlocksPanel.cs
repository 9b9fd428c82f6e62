/*
 * Lists every unlockable of the current specialization in a grid and highlights the one for the
 * current level. Awake opens it in summary mode when a MenuUnlockShow object exists, replaying the
 * unlock animation on the range of levels gained, and closes it otherwise. In summary mode it
 * registers with the button selector as a disabler. ClosePanel removes it again and, unless the
 * MetaTreePanel is open, lets the selector pick a default. The MetaTreePanel watches this panel's
 * open state to decide when to scroll.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// When opened after a new increase on a specialization level, will display all new items as unlocked
/// </summary>
public sealed class MetaUnlocksPanel : AbstractFadingInventoryPanel
{
	[SerializeField]
	private MetaTreeNode standardNodePrefab = default;
	[SerializeField]
	private TextMeshProUGUI titleText = default;
	[SerializeField]
	private Image specColorBar = default;
	[SerializeField]
	private ScrollRect scrollRect = default;
	[SerializeField]
	private GridLayoutGroup gridLayout = default;

	[Header("Summary Mode")]
	[SerializeField]
	private GameObject standardTitle = default;
	[SerializeField]
	private GameObject summaryTitle = default;
	[SerializeField]
	private MetaTreePanel metaTreePanel = default;

	private RunSpecialization runSpecialization;
	private RunSpecializationSelection runManager;
	private DefaultControllerButtonSelector buttonSelector;

	public override void GetInfoBubble()
	{
		this.InfoBubble = FindObjectOfType<EncyclopediaInfoBubble>();
	}

	protected override void Awake()
	{
		base.Awake();
		this.runManager = GameObjectSingleton<RunSpecializationSelection>.Instance;
		this.buttonSelector = GameObjectSingleton<DefaultControllerButtonSelector>.Instance;

		// A MenuUnlockShow object in the scene carries the starting and finishing levels to
		// replay, and it is destroyed once read.
		MenuUnlockShow showLatest = FindObjectOfType<MenuUnlockShow>();
		if (showLatest == null)
		{
			this.ClosePanel(instant:true);
		}
		else
		{
			this.OpenSummaryMode(showLatest);
		}
	}

	private void OnDestroy()
	{
	}

	public override void OpenPanel()
	{
		base.OpenPanel();
		// OpenPanel shows the standard title, and OpenSummaryMode swaps in the summary title
		// afterwards.
		this.standardTitle.SetActive(true);
		this.summaryTitle.SetActive(false);
		this.SelectSpecialization(this.runManager.CurrentRunSpecialization);
	}

	public void OpenSummaryMode(MenuUnlockShow menuUnlockShow)
	{
		if(this.buttonSelector != null)
		{
			this.buttonSelector.Disablers.Add(this);
		}

		// Deselect because some other element might be selected at this point
		EventSystem.current.SetSelectedGameObject(null);

		this.OpenPanel();
		// Levels map to node indices by subtracting 1 at the start and 2 at the end. For example,
		// startingLevel 3 and finishingLevel 5 replay nodes 2 and 3, and the end is clamped to the
		// last unlockable.
		int finalIndex = Mathf.Clamp(menuUnlockShow.finishingLevel - 2, 0, this.runSpecialization.Unlockables.Length - 1);
		this.StartShowingRecentUnlocks(menuUnlockShow.startingLevel - 1, finalIndex);
		this.standardTitle.SetActive(false);
		this.summaryTitle.SetActive(true);
		Destroy(menuUnlockShow.gameObject);
	}

	/// <summary>
	/// Scrolls down to those nodes and start showing them in grey (because theyre visually locked)
	/// Snaps to last unlocked skill
	/// </summary>
	private void StartShowingRecentUnlocks(int startingIndex, int finishingIndex)
	{
		List<MetaTreeNode> lockedNodes = new List<MetaTreeNode>();
		// The range is inclusive. Each node is first drawn as locked and then plays its unlocking
		// animation, and the last node in the range is highlighted.
		for (int i = startingIndex; i < finishingIndex + 1; i++)
		{
			MetaTreeNode currentNode = this.spawnedItems[i] as MetaTreeNode;
			currentNode.SetVisuallyLocked();
			lockedNodes.Add(currentNode);

			currentNode.PlayUnlockingAnimation(0.1f);
		}

		this.DefferedTryHighlightItem(finishingIndex);
	}

	public void SelectSpecialization(RunSpecialization _runSpecialization)
	{
		if(_runSpecialization == null)
		{
			return;
		}

		this.runSpecialization = _runSpecialization;

		// The title inserts the localized specialization name into the localized format string and
		// is shown upper-cased.
		string specName = Loca.Get("specialization/" + runSpecialization.SpecializationId);
		string phrase = string.Format(Loca.Get("interface/view_unlocks_title"), specName);
		this.titleText.text = phrase.ToUpper();

		this.specColorBar.color = runSpecialization.SpecializationColor;

		this.CleanUpAllChildren();
		this.PopulateWithItems();
	}

	/// <summary>
	/// Falls back to the current specialization only when SelectSpecialization has not set one.
	/// Unlike the tree panel, it spawns every unlockable, not only available ones, and no initials.
	/// </summary>
	public override void PopulateWithItems()
	{
		if (this.runSpecialization == null)
		{
			RunSpecializationSelection runManager = GameObjectSingleton<RunSpecializationSelection>.Instance;
			runSpecialization = runManager.CurrentRunSpecialization;
		}

		// Starting with 2 as we count the bonus items too
		int index = 2;

		List<ScriptableObject> unlockableList = new List<ScriptableObject>();
		unlockableList.AddRange(runSpecialization.Unlockables);

		foreach (ScriptableObject unlockableObjects in unlockableList)
		{
			// Nodes are created from the base panel's itemPrefab.
			MetaTreeNode spawnedItem = Instantiate(this.itemPrefab, Vector3.zero, Quaternion.identity, this.content) as MetaTreeNode;
			spawnedItem.ApplyItem(unlockableObjects, this.runSpecialization, index);
			this.spawnedItems.Add(spawnedItem);

			if (runSpecialization.IsInitial(unlockableObjects))
			{
				spawnedItem.TrySetAsStartingItem();
			}

			index++;
		}

		// Navigation follows the grid, using the layout's constraint count and wiring horizontal
		// neighbours too.
		this.SetupGridNavigation(this.gridLayout.constraintCount, doSetHorizontalNeighbors: true);

		// The deferred highlight uses the same level-minus-2 mapping: level 5 highlights node 3,
		// and levels 0 and 1 clamp to node 0.
		int tryToHighlightIndex = Mathf.Clamp(runSpecialization.CurrentLevel - 2, 0, this.runSpecialization.Unlockables.Length - 1);
		this.DefferedTryHighlightItem(tryToHighlightIndex);
	}

	public override void DisplayBubbleForHighlightedItem()
	{
		MetaTreeNode highlightedNode = (highlightedItem as MetaTreeNode);
		EncyclopediaInfoBubble encyclopediaInfoBubble = (InfoBubble as EncyclopediaInfoBubble);

		encyclopediaInfoBubble.SetTarget(highlightedNode.bubbleAnchorPoint.position);
		encyclopediaInfoBubble.CacheEncyclopediaEntry(highlightedNode.MyObject as IEncyclopediaEntry);
		encyclopediaInfoBubble.SetCachedTrackingPoint(highlightedNode.bubbleAnchorPoint);
		encyclopediaInfoBubble.SetCachedShowTypeBadge();

		// As in the tree panel, entries that are neither available nor initial show as locked in
		// the bubble.
		if (!(runSpecialization.IsAvailable(highlightedNode.MyObject) || runSpecialization.IsInitial(highlightedNode.MyObject)))
		{
			encyclopediaInfoBubble.SetCachedForcedLock();
		}

	}

	public override void HandleCancelButton()
	{
		this.ClosePanel();
	}

	public override void ClosePanel(bool instant = false)
	{
		base.ClosePanel(instant);
		this.SetPanelExpanded(false, instant);
		if(this.buttonSelector != null)
		{
			this.buttonSelector.Disablers.Remove(this);
		}

		// Default selection is handed back only when the tree panel is closed, because the tree
		// panel's own ClosePanel does it when that panel closes.
		if(!this.metaTreePanel.IsExpanded)
		{
			this.buttonSelector.CheckForDefaultSelection();
		}
	}

	public override void HighlightItem(AbstractSelectableIcon item)
	{
		base.HighlightItem(item);
	}

	/// <summary>
	/// Empty, so selecting a node has no effect.
	/// </summary>
	public override void SelectItem(AbstractSelectableIcon item)
	{
	}

}
