/*
 * Shows a portrait for each unlocked base item slot plus the next locked slot, and sends picks
 * either to the slot unlocker or to the base item inventory panel. It rebuilds its portraits when
 * the GUI enters the base state or a slot is unlocked. In any other state it closes, which cancels
 * a pending unlock and drops a base item held by the upgrader. Choosing an unlocked slot opens the
 * inventory for it, sets WaitingForWeapon and pins a highlight on that portrait until
 * ReHighlightBaseItem or ClosePanel releases it.
 */
using System.Linq;
using DG.Tweening;
using Rewired;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class BaseSlotsPanel : AbstractInventoryPanel
{
	[SerializeField]
	private Inventory baseItemInventory;
	[SerializeField]
	private BaseItemSlotManager baseItemSlotManager;

	private BaseSlotUnlocker baseSlotUnlocker;
	private EquipableItemUpgrader equipableItemUpgrader;
	private GUIStateManager guiStateManager;
	private BaseItemInventoryPanel inventoryPanel;
	private BaseSlotPortrait selectingSlot;

	public bool WaitingForWeapon { get; set; }

	[Button]
	public void Refresh()
	{
		UpdateBaseItems();
	}

	public override void GetInfoBubble()
	{
		InfoBubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BaseItemInfoBubble>();
	}

	protected override void Awake()
	{
		base.Awake();
		guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
		guiStateManager.OnStateChange += OnStateChange;
		baseItemSlotManager.OnSlotUnlocked += OnSlotUnlocked;
		equipableItemUpgrader = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<EquipableItemUpgrader>();
		baseSlotUnlocker = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BaseSlotUnlocker>();
		inventoryPanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BaseItemInventoryPanel>();
		// Runs the base-state setup once, a tenth of a second after Awake and regardless of time
		// scale, so the panel starts expanded and populated without waiting for a state change
		// event.
		DOVirtual.DelayedCall(0.1f, delegate
		{
			OnStateChange(GUIState.Base);
		}, true);
	}

	protected override void Start()
	{
		base.Start();
		UpdateBaseItems();
	}

	private void OnStateChange(GUIState state)
	{
		// Focus is allowed only in the base state; any other state shrinks the panel through
		// ClosePanel.
		allowedToFocus = state == GUIState.Base;
		if (state == GUIState.Base)
		{
			SetPanelExpanded(true);
			UpdateBaseItems();
		}
		else
		{
			ClosePanel(false);
		}
	}

	private void OnDestroy()
	{
		if (guiStateManager != null)
		{
			guiStateManager.OnStateChange -= OnStateChange;
		}
		if (baseItemSlotManager != null)
		{
			baseItemSlotManager.OnSlotUnlocked -= OnSlotUnlocked;
		}
	}

	private void OnSlotUnlocked(BaseItemSlot slot)
	{
		inventoryPanel.ClosePanel(false);
		UpdateBaseItems();
		// Unlocked slots come first in the portrait list, so with three unlocked slots index 2 is
		// the last unlocked portrait. Focus moves there 0.2 seconds later, regardless of time
		// scale.
		DOVirtual.DelayedCall(0.2f, delegate
		{
			ReHighlightBaseItem(spawnedItems[baseItemSlotManager.UnlockedSlotCount - 1]);
		}, true);
	}

	public void UpdateBaseItems()
	{
		CleanUpAllChildren();
		PopulateWithItems();
	}

	public override void PopulateWithItems()
	{
		// At most one locked slot is listed: the next one to unlock, added after all unlocked
		// slots. If no locked slot is left, only unlocked slots are shown.
		var slots = baseItemSlotManager.Slots.Where(t => t.IsUnlocked).ToList();
		BaseItemSlot nextLockedSlot = baseItemSlotManager.NextLockedSlot;
		if (nextLockedSlot != null)
		{
			slots.Add(nextLockedSlot);
		}
		foreach (BaseItemSlot slot in slots)
		{
			var baseSlotPortrait = Instantiate(itemPrefab, Vector3.zero, Quaternion.identity, content) as BaseSlotPortrait;
			baseSlotPortrait.SetSlot(slot);
			baseSlotPortrait.SetItem(slot.EquippedContent);
			spawnedItems.Add(baseSlotPortrait);
		}
		SetupUnityNavigation();
	}

	private void SetupCancelButton(Button upwardsButton)
	{
		// Navigation is explicit with only selectOnUp set, so up is the only direction that leads
		// anywhere from the cancel button.
		var navigation = default(Navigation);
		navigation.mode = Navigation.Mode.Explicit;
		navigation.selectOnUp = upwardsButton;
		CancelButton.navigation = navigation;
	}

	public override void DisplayBubbleForHighlightedItem()
	{
		var baseSlotPortrait = highlightedItem as BaseSlotPortrait;
		var baseItemInfoBubble = InfoBubble as BaseItemInfoBubble;
		baseItemInfoBubble.SetTarget(baseSlotPortrait.bubbleAnchorPoint.position);
		baseItemInfoBubble.SetCachedInformation(baseSlotPortrait.BaseItem, !baseSlotPortrait.Slot.IsUnlocked);
	}

	public override void ClosePanel(bool instant = false)
	{
		base.ClosePanel(instant);
		// Closing also drops a pending slot unlock, and drops the upgrader's item only when that
		// item is a base item.
		baseSlotUnlocker.Cancel();
		equipableItemUpgrader.ClearBaseItem();
		SetPanelExpanded(false, instant);
		RemoveHighlightFromSelectedSlot();
	}

	public override void SelectItem(AbstractSelectableIcon item)
	{
		// The slot that is checked and opened comes from highlightedItem before it is replaced by
		// item. A locked slot goes to the unlocker instead, and nothing else changes.
		var baseSlotPortrait = highlightedItem as BaseSlotPortrait;
		if (!baseSlotPortrait.Slot.IsUnlocked)
		{
			baseSlotUnlocker.HandleUpgradePressed();
			return;
		}
		RemoveHighlightFromSelectedSlot();
		CancelButton.gameObject.SetActive(false);
		highlightedItem = item;
		inventoryPanel.OpenPanelForSlot(baseSlotPortrait);
		WaitingForWeapon = true;
		selectingSlot = baseSlotPortrait;
		selectingSlot.SetPermanentHighlight();
		base.SelectItem(item);
	}

	public void ReHighlightBaseItem(AbstractSelectableIcon item)
	{
		// Releases the pinned slot and restores the cancel button. Keyboard or controller focus
		// returns to item only when no expanded teacher bubble is showing and the mouse is not in
		// use.
		CancelButton.gameObject.SetActive(true);
		RemoveHighlightFromSelectedSlot();
		var teacherBubble = Object.FindObjectOfType<TeacherBubble>();
		if (teacherBubble != null && teacherBubble.IsExpanded)
		{
			return;
		}
		if (!GameObjectSingleton<InputInformation>.Instance.UsingMouse)
		{
			item.MyButton.Select();
		}
	}

	private void RemoveHighlightFromSelectedSlot()
	{
		WaitingForWeapon = false;
		if (selectingSlot != null)
		{
			selectingSlot.RemovePermanentHighlight();
		}
		selectingSlot = null;
	}
}
