/*
 * Paged picker for choosing which unequipped base item goes into a base slot. OpenPanelForSlot
 * builds pages from the inventory's unequipped items, with a leading null entry that stands for
 * "empty". It remembers the target slot and shows the first page. Choosing an icon swaps the
 * slot's item and closes the panel. The panel also closes when a slot is unlocked, when the GUI
 * leaves the Base state, and once instantly in Start. Closing clears the upgrader's item and,
 * shortly afterwards, hands the highlight back to the slot on the base slots panel.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class BaseItemInventoryPanel : AbstractGridInventoryPanel
{
    [SerializeField] private Inventory inventory;
    [SerializeField] private BaseItemSlotManager baseItemSlotManager;
    [SerializeField] private GameObject ribbonObject;
    [SerializeField] private NewItemBadge newItemBadge;

    private BaseSlotPortrait selectingSlot;

    private BaseSlotsPanel baseSlotsPanel;
    private GUIStateManager guiStateManager;


    private EquipableItemUpgrader equipableItemUpgrader;

    public override void GetInfoBubble()
    {
        InfoBubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BaseItemInfoBubble>();
    }

    protected override void Awake()
    {
        base.Awake();
        
        equipableItemUpgrader = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<EquipableItemUpgrader>();
        baseSlotsPanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BaseSlotsPanel>();
        baseItemSlotManager.OnSlotUnlocked += OnSlotUnlocked;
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
        if(guiStateManager != null)
            guiStateManager.OnStateChange -= OnStateChange;

        if (baseItemSlotManager != null)
            baseItemSlotManager.OnSlotUnlocked -= OnSlotUnlocked;
    }

    private void OnSlotUnlocked(BaseItemSlot slot)
    {
        ClosePanel(false);
    }

    private void OnStateChange(GUIState state)
    {
        if (state !=  GUIState.Base)
            ClosePanel(false);
    }

    public void OpenPanelForSlot(BaseSlotPortrait slot)
    {
        // Items equipped in any slot are left out, so only free items are offered.
        IEquipable[] availableEquipablesInventory = inventory.EquipablesInInventory.Where(t => !t.IsEquipped).ToArray();
        
        GeneratePagesData(availableEquipablesInventory);
        
        pageIndex = 0;
        
        selectingSlot = slot;
        ribbonObject.SetActive(true);
        DisplayCurrentPage();
    }
    
    protected override void GeneratePagesData(IEquipable[] items)
    {
        // Despite its name, this is the number of entries per page: columns times rows. For
        // example, 4 columns and 3 rows give 12 entries, so page one holds the null entry plus 11
        // items.
        var rowsPerPage = collums * maxRows;

        var emptySlot = new List<IEquipable>();
        // The null entry comes first, so page one starts with an icon showing the empty sprite.
        // Picking it passes null to the slot's Equip.
        emptySlot.Add(null);

        emptySlot.AddRange(items);

        pages = emptySlot.SplitList(rowsPerPage);

        navigationButtons.SetActive(pages.Count > 1);
    }
    
    public override void PopulateWithItems()
    {
        foreach (IEquipable equipable in pages[pageIndex])
        {
            // The null entry casts to null, and ApplyImage then shows the empty sprite with no
            // upgrade marker.
            BaseItemDefinition e = equipable as BaseItemDefinition;
            BaseItemRepresentation newItem =
                Instantiate(itemPrefab, Vector3.zero, Quaternion.identity, content) as BaseItemRepresentation;
            
            newItem.SetItem(e);
            newItem.SetAsNew(newItemBadge.NewItems.Contains(e));
            spawnedItems.Add(newItem);
        }

        SetupUnityNavigation();
    }

    public override void DisplayBubbleForHighlightedItem()
    {
        BaseItemRepresentation representation = highlightedItem as BaseItemRepresentation;
        BaseItemInfoBubble infoBubble = InfoBubble as BaseItemInfoBubble;
        
        infoBubble.SetTarget(representation.bubbleAnchorPoint.position);
        infoBubble.SetCachedInformation(representation.BaseItem);
    }

    public override void SelectItem(AbstractSelectableIcon item)
    {
        highlightedItem = item;
        BaseItemRepresentation representation = highlightedItem as BaseItemRepresentation;

        // The slot's current item is unequipped before the chosen one (possibly null) is equipped,
        // and the portrait is redrawn with the same item.
        selectingSlot.Slot.Unequip();
        selectingSlot.Slot.Equip(representation.BaseItem);
        selectingSlot.SetItem(representation.BaseItem);
        base.SelectItem(item);
        
        ClosePanel();
    }

    public override void HighlightItem(AbstractSelectableIcon item)
    {
        base.HighlightItem(item);
        
        BaseItemRepresentation representation = item as BaseItemRepresentation;
        
        // Highlighting clears the "new" badge both in the badge list and on the icon itself.
        newItemBadge.RemoveItem(representation.BaseItem);
        representation.SetAsNew(false);
    }

    public override void ClosePanel(bool instant = false)
    {
        base.ClosePanel(instant);
        equipableItemUpgrader.ClearBaseItem();
        SetPanelExpanded(false, instant);

        // This runs only when a slot was being filled. The slot is copied to a local because
        // selectingSlot is set to null below, before the 0.1 s delayed call runs.
        if (selectingSlot != null)
        {
            var selectingSlotRef = selectingSlot;
            DOVirtual.DelayedCall(.1f, () =>
            {
                baseSlotsPanel.WaitingForWeapon = false;
                baseSlotsPanel.ReHighlightBaseItem(selectingSlotRef); 
            });
        }


        selectingSlot = null;
        ribbonObject.SetActive(false);
    }
}
