/*
 * Binds a portrait to one PowerSlot and keeps its visuals in step with it. SetSlot subscribes to
 * the slot's unlock, equip and selection events, and those handlers switch the locked, empty,
 * equipped and selected objects on and off. Highlight, Select and Deselect are forwarded to the
 * parent SpecialPowerSlotsPanel and also drive the slot unlocker and item upgrader, so the unlock
 * prompt and upgrade options follow the focused portrait. Subscriptions are removed when the
 * portrait is rebound and when it is destroyed.
 */
using UnityEngine;

/// <summary>
/// Portrait of one power slot: shows whether it is locked, empty or holds a power, the slot's
/// energy, and whether the slot is the selected one during a wave.
/// </summary>
public class SpecialPowerPortrait : AbstractSelectableSpecialPower
{
    [SerializeField] private GameObject lockedObject;
    [SerializeField] private GameObject emptyObject;
    [SerializeField] private GameObject equippedObject;
    [SerializeField] private GameObject selectedObject;
    [SerializeField] private EnergyRepresentation energyRepresentation;
    [SerializeField] private PowerNotAvailableOverlay notAvailableOverlay;

    private SpecialPowerSlotsPanel slotsPanel;
    private SpecialSlotUnlocker specialSlotUnlocker;
    private EquipableItemUpgrader equipableItemUpgrader;

    public PowerSlot Slot { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        // The panel is found among the parents, so the portrait must be spawned under a
        // SpecialPowerSlotsPanel. Select, Highlight and Deselect use it without a null check.
        slotsPanel = GetComponentInParent<SpecialPowerSlotsPanel>();
        specialSlotUnlocker = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SpecialSlotUnlocker>();
        equipableItemUpgrader = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<EquipableItemUpgrader>();
    }

    private void OnDestroy()
    {
        if (Slot == null)
        {
            return;
        }

        Slot.SlotUnlockStatusChanged -= OnUnlockStatusChanged;
        Slot.SlotEquipChanged -= OnEquipStatusChanged;
        Slot.OnSelectionStatusChanged -= OnSelectionStatusChanged;
    }

    public void SetSlot(PowerSlot slot)
    {
        // Unsubscribing the previous slot first stops a rebound portrait from reacting to two
        // slots. The new slot must not be null, because it is used right after.
        if (Slot != null)
        {
            Slot.SlotUnlockStatusChanged -= OnUnlockStatusChanged;
            Slot.SlotEquipChanged -= OnEquipStatusChanged;
            Slot.OnSelectionStatusChanged -= OnSelectionStatusChanged;
        }

        Slot = slot;
        Slot.SlotUnlockStatusChanged += OnUnlockStatusChanged;
        Slot.SlotEquipChanged += OnEquipStatusChanged;
        Slot.OnSelectionStatusChanged += OnSelectionStatusChanged;
        // Applies the current selection state at once, so the selected object is correct before
        // any event arrives.
        OnSelectionStatusChanged(Slot.Selected);
    }

    public override void SetItem(SpecialPowerDefinition item)
    {
        SpecialPower = item;
        updateSlotRepresentation();
    }

    public override void SetEnergy(EnergyType energy)
    {
        if (energyRepresentation != null)
        {
            energyRepresentation.SetEnergy(energy);
        }

        if (notAvailableOverlay != null)
        {
            notAvailableOverlay.SetEnergy(energy);
        }
    }

    private void updateSlotRepresentation()
    {
        // With no slot bound, the portrait counts as unlocked and shows empty or equipped from
        // SpecialPower alone.
        bool unlocked = Slot == null || Slot.IsUnlocked;
        setActive(lockedObject, !unlocked);

        if (!unlocked)
        {
            // A locked slot hides both the empty and the equipped object, and ApplyImage is
            // skipped.
            setActive(emptyObject, false);
            setActive(equippedObject, false);
            return;
        }

        setActive(emptyObject, SpecialPower == null);
        setActive(equippedObject, SpecialPower != null);
        ApplyImage();
    }

    private static void setActive(GameObject go, bool active)
    {
        if (go != null)
        {
            go.SetActive(active);
        }
    }

    private void OnEquipStatusChanged(ISlot<SpecialPowerDefinition> slot, SpecialPowerDefinition power)
    {
        // A null power shows the empty object, as long as the slot is unlocked.
        SetItem(power);
    }

    private void OnUnlockStatusChanged(ISlot<SpecialPowerDefinition> slot, bool unlocked)
    {
        updateSlotRepresentation();
    }

    private void OnSelectionStatusChanged(bool selected)
    {
        setActive(selectedObject, selected);
    }

    public override void Select()
    {
        base.Select();
        slotsPanel.SelectItem(this);
    }

    public override void Highlight()
    {
        base.Highlight();
        slotsPanel.HighlightItem(this);
        if (specialSlotUnlocker != null)
        {
            // The unlock prompt shows only while a locked slot is highlighted.
            specialSlotUnlocker.SetReadyToUnlock(Slot != null && !Slot.IsUnlocked);
        }

        // Upgrade options are offered only when the slot holds a power.
        if (equipableItemUpgrader != null && SpecialPower != null)
        {
            equipableItemUpgrader.SetItem(this, SpecialPower);
        }
    }

    public override void Deselect()
    {
        // Deselecting undoes what Highlight set up: any pending unlock is cancelled and the
        // upgrader is cleared.
        base.Deselect();
        slotsPanel.DeselectItem();
        if (specialSlotUnlocker != null)
        {
            specialSlotUnlocker.Cancel();
        }

        if (equipableItemUpgrader != null)
        {
            equipableItemUpgrader.ClearPower();
        }
    }
}
