/*
 * Builds one portrait per slot from SpecialPowerSlotManager and rebuilds the portraits when the
 * GUI state changes or a slot unlocks. In the base or during a game the panel expands and
 * repopulates; in any other state it closes. Selecting a portrait depends on the state: outside
 * the base it uses the slot's power, a locked portrait triggers SpecialSlotUnlocker, and an
 * unlocked one opens SpecialPowerInventoryPanel, which later calls ReHighlightPower to give focus
 * back. selectingSlot and WaitingForPower track the slot that the inventory is filling.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Lists the unlocked power slots (plus the next locked one in the base). In the base, selecting a
/// slot opens the power inventory to equip it or starts the unlock of a locked slot; during a wave,
/// selecting a slot uses its power.
/// </summary>
public class SpecialPowerSlotsPanel : AbstractInventoryPanel
{
    private SpecialPowerSlotManager slotManager;
    private SpecialSlotUnlocker specialSlotUnlocker;
    private EquipableItemUpgrader equipableItemUpgrader;
    private GUIStateManager guiStateManager;
    private SpecialPowerInventoryPanel inventoryPanel;
    /// <summary>
    /// This is the portrait whose slot the inventory is filling. It keeps a permanent highlight
    /// until RemoveHighlightFromSelectedSlot clears it.
    /// </summary>
    private SpecialPowerPortrait selectingSlot;

    /// <summary>
    /// Set to true when the inventory opens. It is cleared by the inventory's delayed close and by
    /// RemoveHighlightFromSelectedSlot.
    /// </summary>
    public bool WaitingForPower { get; set; }

    public override void GetInfoBubble()
    {
        InfoBubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SpecialPowerInfoBubble>();
    }

    protected override void Awake()
    {
        base.Awake();
        slotManager = GameObjectSingleton<SpecialPowerSlotManager>.Instance;
        slotManager.OnSlotUnlocked += OnSlotUnlocked;
        guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
        guiStateManager.OnStateChange += OnStateChange;
        specialSlotUnlocker = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SpecialSlotUnlocker>();
        equipableItemUpgrader = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<EquipableItemUpgrader>();
        inventoryPanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SpecialPowerInventoryPanel>();
        // Delayed in unscaled time so the other objects finish their setup first.
        DOVirtual.DelayedCall(0.1f, delegate
        {
            OnStateChange(guiStateManager.CurrentState);
        }, true);
    }

    protected override void Start()
    {
        base.Start();
        // Builds the portraits right away. The delayed state call from Awake rebuilds them again
        // in the base or a game.
        UpdatePowers();
    }

    private void OnDestroy()
    {
        if (guiStateManager != null)
        {
            guiStateManager.OnStateChange -= OnStateChange;
        }

        if (slotManager != null)
        {
            slotManager.OnSlotUnlocked -= OnSlotUnlocked;
        }
    }

    /// <summary>
    /// This decides both whether the next locked slot is listed and whether selecting a portrait
    /// equips a power or uses it.
    /// </summary>
    private bool InBase => guiStateManager != null && guiStateManager.CurrentState == GUIState.Base;

    private void OnStateChange(GUIState state)
    {
        // allowedToFocus is true only in the base, while the panel is expanded in both the base
        // and a game.
        allowedToFocus = state == GUIState.Base;
        if (state == GUIState.Base || state == GUIState.Game)
        {
            SetPanelExpanded(true);
            UpdatePowers();
        }
        else
        {
            ClosePanel(false);
        }
    }

    private void OnSlotUnlocked(PowerSlot slot)
    {
        if (inventoryPanel != null)
        {
            // Any open inventory is closed before the portraits are rebuilt.
            inventoryPanel.ClosePanel(false);
        }

        UpdatePowers();
        // The new slot is the last unlocked one; the locked slot comes after it.
        DOVirtual.DelayedCall(0.2f, delegate
        {
            int index = slotManager.UnlockedSlotCount - 1;
            // With three unlocked slots the index is 2. The range check guards against a rebuild
            // that produced fewer portraits than that.
            if (index >= 0 && index < spawnedItems.Count)
            {
                ReHighlightPower(spawnedItems[index]);
            }
        }, true);
    }

    /// <summary>
    /// Rebuilds the portraits from the slots.
    /// </summary>
    public void UpdatePowers()
    {
        // Old portraits are cleared first, so repeated calls do not stack duplicates.
        CleanUpAllChildren();
        PopulateWithItems();
    }

    public override void PopulateWithItems()
    {
        // Unlocked slots keep their order from Slots. The locked entry is the first locked slot in
        // that order. Slots of [unlocked, locked, locked] give two portraits in the base and one
        // in a game.
        var slots = slotManager.Slots.Where(t => t.IsUnlocked).ToList();
        var nextLockedSlot = slotManager.Slots.FirstOrDefault(t => !t.IsUnlocked);
        // The next locked slot is offered for unlocking only in the base.
        if (nextLockedSlot != null && InBase)
        {
            slots.Add(nextLockedSlot);
        }

        foreach (PowerSlot slot in slots)
        {
            var portrait = Instantiate(itemPrefab, Vector3.zero, Quaternion.identity, content) as SpecialPowerPortrait;
            // SetSlot comes before SetItem because the slot representation reads Slot to decide
            // whether to show the locked state.
            portrait.SetSlot(slot);
            portrait.SetItem(slot.EquippedContent);
            portrait.SetEnergy(slot.EnergyTypeToUse);
            spawnedItems.Add(portrait);
        }

        SetupUnityNavigation();
    }

    public override void DisplayBubbleForHighlightedItem()
    {
        var portrait = highlightedItem as SpecialPowerPortrait;
        var infoBubble = InfoBubble as SpecialPowerInfoBubble;
        infoBubble.SetTarget(portrait.bubbleAnchorPoint.position);
        // The second argument is true for a locked slot, so the bubble can describe the unlock
        // instead of a power.
        infoBubble.SetCachedInformation(portrait.SpecialPower, !portrait.Slot.IsUnlocked);
    }

    public override void ClosePanel(bool instant = false)
    {
        base.ClosePanel(instant);
        if (specialSlotUnlocker != null)
        {
            specialSlotUnlocker.Cancel();
        }

        if (equipableItemUpgrader != null)
        {
            equipableItemUpgrader.ClearPower();
        }

        // Closing also collapses the panel and ends any pending power selection, including its
        // permanent highlight.
        SetPanelExpanded(false, instant);
        RemoveHighlightFromSelectedSlot();
    }

    public override void SelectItem(AbstractSelectableIcon item)
    {
        var portrait = item as SpecialPowerPortrait;
        if (portrait == null)
        {
            return;
        }

        if (!InBase)
        {
            usePower(portrait);
            return;
        }

        if (!portrait.Slot.IsUnlocked)
        {
            // A locked slot starts the unlock flow instead of opening the inventory.
            if (specialSlotUnlocker != null)
            {
                // The unlocker is armed before the press is sent, because a locked portrait can be
                // selected without being highlighted first.
                specialSlotUnlocker.SetReadyToUnlock(true);
                specialSlotUnlocker.HandleUpgradePressed();
            }
            return;
        }

        // Clears the highlight of a slot picked earlier before this portrait is marked.
        RemoveHighlightFromSelectedSlot();
        if (CancelButton != null)
        {
            // The cancel button is hidden while the inventory is open. ReHighlightPower shows it
            // again.
            CancelButton.gameObject.SetActive(false);
        }

        highlightedItem = item;
        inventoryPanel.OpenPanelForSlot(portrait);
        WaitingForPower = true;
        selectingSlot = portrait;
        selectingSlot.SetPermanentHighlight();
        base.SelectItem(item);
    }

    private void usePower(SpecialPowerPortrait portrait)
    {
        var slot = portrait.Slot;
        // A locked slot or a slot without a usable power does nothing.
        if (!slot.IsUnlocked || slot.MyUsable == null)
        {
            return;
        }

        slot.MyUsable.Selected();
    }

    /// <summary>
    /// Gives the focus back to a slot portrait after the inventory closed.
    /// </summary>
    public void ReHighlightPower(AbstractSelectableIcon item)
    {
        if (CancelButton != null)
        {
            CancelButton.gameObject.SetActive(true);
        }

        RemoveHighlightFromSelectedSlot();
        // While an expanded TeacherBubble is present, focus is not moved back to a portrait.
        var teacherBubble = FindObjectOfType<TeacherBubble>();
        if (teacherBubble != null && teacherBubble.IsExpanded)
        {
            return;
        }

        // With mouse input no button is selected, so focus is restored only for other input.
        if (item != null && !GameObjectSingleton<InputInformation>.Instance.UsingMouse)
        {
            item.MyButton.Select();
        }
    }

    private void RemoveHighlightFromSelectedSlot()
    {
        // WaitingForPower is cleared even when no slot was recorded.
        WaitingForPower = false;
        if (selectingSlot != null)
        {
            selectingSlot.RemovePermanentHighlight();
        }

        selectingSlot = null;
    }
}
