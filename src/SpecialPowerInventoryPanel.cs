/*
 * Lets the player pick a power for one slot. The slots panel passes a portrait to
 * OpenPanelForSlot. PopulateWithItems builds a representation for each power on the current page.
 * HighlightItem shows a power's info bubble and clears its new badge, and SelectItem swaps the
 * power into the remembered slot and closes the panel. ClosePanel clears the upgrader and, after a
 * short delay, hands focus back to that slot through the slots panel. selectingPowerSlot is the
 * state these steps share.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The base item picker for powers: its pages of the owned powers that are not equipped, whose
/// first cell empties the power slot chosen through OpenPanelForSlot.
/// </summary>
public class SpecialPowerInventoryPanel : BaseItemInventoryPanel
{
    [SerializeField] private NewItemBadge newPowerBadge;

    private SpecialPowerPortrait selectingPowerSlot;
    private SpecialPowerSlotsPanel slotsPanel;
    private EquipableItemUpgrader powerUpgrader;

    public override void GetInfoBubble()
    {
        InfoBubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SpecialPowerInfoBubble>();
    }

    protected override void Awake()
    {
        base.Awake();
        powerUpgrader = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<EquipableItemUpgrader>();
        slotsPanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SpecialPowerSlotsPanel>();
    }

    public void OpenPanelForSlot(SpecialPowerPortrait slot)
    {
        // The cast picks the base overload instead of recursing into this one. The power portrait
        // is stored separately, after that call.
        OpenPanelForSlot((BaseSlotPortrait) null);
        selectingPowerSlot = slot;
    }

    public override void PopulateWithItems()
    {
        foreach (IEquipable equipable in pages[pageIndex])
        {
            var power = equipable as SpecialPowerDefinition;
            var representation = Instantiate(itemPrefab, Vector3.zero, Quaternion.identity, content) as SpecialPowerRepresentation;
            representation.SetItem(power);
            // A power still listed in the badge's new items gets the new marker until it is
            // highlighted.
            representation.SetAsNew(newPowerBadge.NewItems.Contains(power));
            spawnedItems.Add(representation);
        }

        SetupUnityNavigation();
    }

    public override void DisplayBubbleForHighlightedItem()
    {
        var representation = highlightedItem as SpecialPowerRepresentation;
        var infoBubble = InfoBubble as SpecialPowerInfoBubble;
        infoBubble.SetTarget(representation.bubbleAnchorPoint.position);
        infoBubble.SetCachedInformation(representation.SpecialPower);
    }

    public override void SelectItem(AbstractSelectableIcon item)
    {
        highlightedItem = item;
        var representation = highlightedItem as SpecialPowerRepresentation;
        // The old power is taken out before the chosen one is equipped. The portrait is then
        // updated directly as well.
        selectingPowerSlot.Slot.Unequip();
        selectingPowerSlot.Slot.Equip(representation.SpecialPower);
        selectingPowerSlot.SetItem(representation.SpecialPower);
        // SelectItem depends on selectingPowerSlot being set, so the panel must have been opened
        // through OpenPanelForSlot first.
        ClosePanel();
    }

    public override void HighlightItem(AbstractSelectableIcon item)
    {
        highlightedItem = item;
        DisplayBubbleForHighlightedItem();
        var representation = item as SpecialPowerRepresentation;
        // Highlighting a power once is enough to drop it from the new items, both in the badge and
        // on its representation.
        newPowerBadge.RemoveItem(representation.SpecialPower);
        representation.SetAsNew(false);
    }

    public override void ClosePanel(bool instant = false)
    {
        base.ClosePanel(instant);
        powerUpgrader.ClearPower();

        if (selectingPowerSlot != null)
        {
            // The field is copied into a local because it is set to null at the end of this
            // method, before the delayed call runs.
            var selectingSlotRef = selectingPowerSlot;
            DOVirtual.DelayedCall(.1f, () =>
            {
                // This runs 0.1 seconds after closing, so the slots panel stays in its waiting
                // state until then.
                slotsPanel.WaitingForPower = false;
                slotsPanel.ReHighlightPower(selectingSlotRef);
            });
        }

        selectingPowerSlot = null;
    }
}
