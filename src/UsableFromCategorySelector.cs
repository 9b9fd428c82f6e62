/*
 * Inventory panel that lists the usables of one category portrait, skipping any with a locked
 * IUsableLock component. Opening it for a category rebuilds the list. Selecting an item assigns it
 * to that category, turns the category's toggle on and closes the panel. Any GUI state change
 * collapses the panel, and expanding or collapsing animates scale rather than size.
 */
using UnityEngine;

using System.Linq;
using DG.Tweening;

public class UsableFromCategorySelector : AbstractInventoryPanel
{
	[SerializeField] private Transform tweenContainer;
	
	private GUIStateManager guiStateManager;
	private BasicPowerCategoryPortrait basicPowerCategoryPortrait;
	private BasicPowerCategoryPortrait selectingCategory;

	public bool WaitingForUsable { get; set; }

	public override void GetInfoBubble()
	{
		InfoBubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SpecialPowerInfoBubble>();
	}

	protected override void Awake()
	{
		base.Awake();
		
		basicPowerCategoryPortrait = GetComponentInParent<BasicPowerCategoryPortrait>();

		guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
		guiStateManager.OnStateChange += OnStateChange;
		// Runs the handler once so the panel starts collapsed; the handler ignores the state it is
		// given.
		OnStateChange(GUIState.Base);
	}

	private void OnStateChange(GUIState state)
	{
		SetPanelExpanded(false);
	}
	
	private void OnDestroy()
	{
		if (guiStateManager != null)
		{
			guiStateManager.OnStateChange -= OnStateChange;
		}
	}
	
	public void OpenPanelForCategory(BasicPowerCategoryPortrait category)
	{
		selectingCategory = category;
		
		UpdateUsables();
		
		OpenPanel();
	}

	public void UpdateUsables()
	{
		CleanUpAllChildren();
		PopulateWithItems();
	}

	private bool isUsableHidden(Component usable)
	{
		IUsableLock[] lockedUsable = usable.GetComponents<IUsableLock>();
		// GetComponents returns an empty array when no locks exist, so Any gives false and usables
		// without locks are listed.
		if (lockedUsable != null)
		{
			return lockedUsable.Any(e => e.IsLocked);
		}
		
		return false;
	}
	
	public override void PopulateWithItems()
	{
		// selectingCategory must already be set by OpenPanelForCategory before this runs.
		foreach (Usable usable in selectingCategory.CurrentCategory.Usables.Where(t => !isUsableHidden(t)))
		{
			UsableInventoryRepresentation itemAsUsable =
				Instantiate(itemPrefab, Vector3.zero, Quaternion.identity, content) as UsableInventoryRepresentation;
				
			itemAsUsable.SetUsable(usable);

			spawnedItems.Add(itemAsUsable);
		}
		
		SetupUnityNavigation();
	}
	
	public override void DisplayBubbleForHighlightedItem()
	{
		UsableInventoryRepresentation usableInstance = highlightedItem as UsableInventoryRepresentation;
		SpecialPowerInfoBubble infoBubble = InfoBubble as SpecialPowerInfoBubble;
		
		infoBubble.SetTarget(usableInstance.bubbleAnchorPoint.position);
		infoBubble.SetCachedInformation(usableInstance.MyUsable);
	}
	
	public override void ClosePanel(bool instant = false)
	{
		base.ClosePanel(instant);
		SetPanelExpanded(false, instant);
	}

	public override void SelectItem(AbstractSelectableIcon item)
	{
		highlightedItem = item;
		UsableInventoryRepresentation inventoryItemRepresentation = highlightedItem as UsableInventoryRepresentation;
		
		// The choice is committed to the category and its toggle before the base selection runs
		// and the panel closes.
		selectingCategory.SetUsable(inventoryItemRepresentation.MyUsable);
		selectingCategory.toggle.isOn = true;
		
		base.SelectItem(item);
		
		ClosePanel();
	}

	protected override void AnimatePanel(bool expand, Ease ease, float duration, System.Action callback)
	{
		if (expand)
		{
			SetGameObjectActive(true);
		}
		
		if (CancelButton != null)
		{
			CancelButton.gameObject.SetActive(expand);
		}
		
		// These are scale targets. An axis whose use flag is false keeps its current scale, so
		// with useHeight off only x animates between standardWidth and expandedWidth.
		float width = expand ? expandedWidth : standardWidth;
		float height = expand ? expandedHeight : standardHeight;
		
		if (!useWidth)
		{
			width = rectTransform.localScale.x;
		}
		
		if (!useHeight)
		{
			height = rectTransform.localScale.y;
		}

		// Killing the running scale tween keeps its OnComplete from firing, so an interrupted
		// collapse cannot deactivate a panel that is expanding again.
		rectTransform.DOKill();
		rectTransform.DOScale(new Vector2(width, height), duration).SetEase(ease).OnComplete(() =>
		{
			// The object is deactivated only after the collapse finishes, so closing stays
			// visible.
			if (!expand)
			{
				SetGameObjectActive(false);
			}
			
			callback?.Invoke();
		});
		
		// The open-state event fires as the animation starts, not when it completes.
		OpenStateEvent(expand);
	}
}
