using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Paged picker of the owned powers that are not equipped; picking one equips it into the slot
/// chosen through OpenPanelForSlot, and the first cell empties the slot.
/// </summary>
public class SpecialPowerInventoryPanel : AbstractGridInventoryPanel
{
    [SerializeField] private Inventory inventory;
    [SerializeField] private GameObject ribbonObject;
    [SerializeField] private NewItemBadge newItemBadge;

    private SpecialPowerPortrait selectingSlot;
    private SpecialPowerSlotsPanel slotsPanel;
    private SpecialPowerSlotManager slotManager;
    private GUIStateManager guiStateManager;
    private EquipableItemUpgrader equipableItemUpgrader;

    public override void GetInfoBubble()
    {
        InfoBubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SpecialPowerInfoBubble>();
    }

    protected override void Awake()
    {
        base.Awake();
        equipableItemUpgrader = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<EquipableItemUpgrader>();
        slotsPanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SpecialPowerSlotsPanel>();
        slotManager = GameObjectSingleton<SpecialPowerSlotManager>.Instance;
        slotManager.OnSlotUnlocked += OnSlotUnlocked;
    }

    protected override void Start()
    {
        base.Start();
        guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
        guiStateManager.OnStateChange += OnStateChange;
        ClosePanel(true);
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

    private void OnSlotUnlocked(PowerSlot slot)
    {
        ClosePanel(false);
    }

    private void OnStateChange(GUIState state)
    {
        if (state != GUIState.Base)
        {
            ClosePanel(false);
        }
    }

    public void OpenPanelForSlot(SpecialPowerPortrait slot)
    {
        IEquipable[] available = inventory.EquipablesInInventory.Where(t => !t.IsEquipped).ToArray();
        GeneratePagesData(available);
        pageIndex = 0;
        selectingSlot = slot;
        if (ribbonObject != null)
        {
            ribbonObject.SetActive(true);
        }
        DisplayCurrentPage();
    }

    protected override void GeneratePagesData(IEquipable[] items)
    {
        var cellsPerPage = collums * maxRows;
        // The leading null cell empties the slot.
        var entries = new List<IEquipable> { null };
        entries.AddRange(items);
        pages = entries.SplitList(cellsPerPage);
        navigationButtons.SetActive(pages.Count > 1);
    }

    public override void PopulateWithItems()
    {
        foreach (IEquipable equipable in pages[pageIndex])
        {
            var power = equipable as SpecialPowerDefinition;
            var representation = Instantiate(itemPrefab, Vector3.zero, Quaternion.identity, content) as SpecialPowerRepresentation;
            representation.SetItem(power);
            representation.SetAsNew(power != null && newItemBadge != null && newItemBadge.NewItems.Contains(power));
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
        if (selectingSlot != null && representation != null)
        {
            // The old power is released before the new one is equipped.
            selectingSlot.Slot.Unequip();
            selectingSlot.Slot.Equip(representation.SpecialPower);
            selectingSlot.SetItem(representation.SpecialPower);
        }

        base.SelectItem(item);
        ClosePanel();
    }

    public override void HighlightItem(AbstractSelectableIcon item)
    {
        base.HighlightItem(item);
        var representation = item as SpecialPowerRepresentation;
        if (representation != null && representation.SpecialPower != null && newItemBadge != null)
        {
            newItemBadge.RemoveItem(representation.SpecialPower);
            representation.SetAsNew(false);
        }
    }

    public override void ClosePanel(bool instant = false)
    {
        base.ClosePanel(instant);
        if (equipableItemUpgrader != null)
        {
            equipableItemUpgrader.ClearPower();
        }

        SetPanelExpanded(false, instant);

        if (selectingSlot != null)
        {
            var slotRef = selectingSlot;
            DOVirtual.DelayedCall(.1f, () =>
            {
                slotsPanel.WaitingForPower = false;
                slotsPanel.ReHighlightPower(slotRef);
            });
        }

        selectingSlot = null;
        if (ribbonObject != null)
        {
            ribbonObject.SetActive(false);
        }
    }
}
