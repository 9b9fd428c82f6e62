/*
 * Portrait for one base item slot in the slots panel. SetSlot binds it to a slot and subscribes to
 * unlock and equip changes; each change redraws the locked, empty or equipped view, and OnDestroy
 * unsubscribes. Selecting, highlighting and deselecting forward to the parent panel. They also
 * drive the slot unlocker, which is made ready only for a locked slot, and the equipable upgrader.
 */
using UnityEngine;

public class BaseSlotPortrait : AbstractSelectableBaseItem
{
    private BaseSlotsPanel baseSlotsPanel;
    private BaseSlotUnlocker baseSlotUnlocker;
    public BaseItemSlot Slot { get; private set; }
    private EquipableItemUpgrader equipableItemUpgrader;

    protected override void Awake()
    {
        base.Awake();
        baseSlotsPanel = GetComponentInParent<BaseSlotsPanel>();
        baseSlotUnlocker = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BaseSlotUnlocker>();
        equipableItemUpgrader = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<EquipableItemUpgrader>();
    }

    /// <summary>
    /// SetSlot may never have been called, in which case there is nothing to unsubscribe.
    /// </summary>
    private void OnDestroy()
    {
        if(Slot == null)
            return;
            
        Slot.SlotUnlockStatusChanged -= OnUnlockStatusChanged;
        Slot.SlotEquipChanged -= OnEquipStatusChanged;
    }

    public override void SetItem(BaseItemDefinition item)
    {
        BaseItem = item;

        updateSlotRepresentation();
    }

    /// <summary>
    /// Requires Slot to be set. A locked slot hides both the empty and equipped views. An unlocked
    /// slot shows exactly one of them, and the icon is drawn only when an item is present.
    /// </summary>
    private void updateSlotRepresentation()
    {
        LockedObject.SetActive(!Slot.IsUnlocked);

        
        if (!Slot.IsUnlocked)
        {
            EmptyObject.SetActive(false);
            EquippedObject.SetActive(false);

            return;
        }
        
        EmptyObject.SetActive(BaseItem == null);
        EquippedObject.SetActive(BaseItem != null);

        if (BaseItem == null) return;
        
        ApplyImage();
    }

    public void SetSlot(BaseItemSlot slot)
    {
        Slot = slot;
        slot.SlotUnlockStatusChanged += OnUnlockStatusChanged;
        
        slot.SlotEquipChanged += OnEquipStatusChanged;
    }
    
    /// <summary>
    /// Redraws from the stored BaseItem, not the item passed with the event.
    /// </summary>
    private void OnEquipStatusChanged(ISlot<BaseItemDefinition> baseItemSlot, BaseItemDefinition baseItemDefinition)
    {
        updateSlotRepresentation();
    }

    private void OnUnlockStatusChanged(ISlot<BaseItemDefinition> baseItemSlot, bool isUnlocked)
    {
        updateSlotRepresentation();
    }

    public override void Select()
    {
        base.Select();
        baseSlotsPanel.SelectItem(this);
        baseSlotUnlocker.Cancel();
        
        equipableItemUpgrader.ClearBaseItem();
    }

    public override void Highlight()
    {
        base.Highlight();
        baseSlotsPanel.HighlightItem(this);
        // Highlighting an unlocked slot also hides the unlocker.
        baseSlotUnlocker.SetReadyToUnlock(!Slot.IsUnlocked);
        equipableItemUpgrader.SetItem(this, BaseItem);
    }

    public override void Deselect()
    {
        base.Deselect();
        baseSlotsPanel.DeselectItem();
        baseSlotUnlocker.Cancel();
        equipableItemUpgrader.ClearBaseItem();
    }
}
