/*
 * A slot for special powers. When built with an energy type, it finds the Usable that matches its
 * equipped power each time the content changes, and sets that energy type's capacity from it. It
 * also keeps a selection flag and reports Usable swaps through UsableChanged, passing the old and
 * new Usable.
 */
using System;
using UnityEngine;

public class PowerSlot : GenericSlot<SpecialPowerDefinition>
{
    /// <summary>
    /// Subscribes to nothing, so content changes do not resolve a usable, and EnergyTypeToUse stays
    /// null.
    /// </summary>
    public PowerSlot()
    {
    }

    ~PowerSlot()
    {
        SlotEquipChanged -= OnSlotEquipChanged;
    }

    public PowerSlot(EnergyType energyToUse)
    {
        this.EnergyTypeToUse = energyToUse;
        SlotEquipChanged += OnSlotEquipChanged;
    }

    private void OnSlotEquipChanged(ISlot<SpecialPowerDefinition> arg1, SpecialPowerDefinition arg2)
    {
        resolveUsableWithEquippedPower();
    }

    public Usable MyUsable { get; private set; }
    public EnergyType EnergyTypeToUse { get; }

    public event Action<bool> OnSelectionStatusChanged;
    private bool selected;

    public bool Selected
    {
        get => selected;
        set
        {
            selected = value;
            OnSelectionStatusChanged?.Invoke(value);
        }
    }

    private void resolveUsableWithEquippedPower()
    {
        var usableContainingCurrentPower =
            SpecialPowerSlotProxy.SearchUsableForPower(EquippedContent);
        AssignUsable(usableContainingCurrentPower);
    }

    public event Action<Usable, Usable> UsableChanged;

    public void AssignUsable(Usable usableToAssign)
    {
        // Raised before MyUsable changes, so handlers receive the previous usable as the first
        // argument.
        UsableChanged?.Invoke(MyUsable, usableToAssign);

        MyUsable = usableToAssign;

        // Clearing the usable leaves the energy type's max amount unchanged.
        if (MyUsable == null)
        {
            return;
        }

        if (EquippedContent != null)
        {
            EquippedContent.SetEnergyToUse(EnergyTypeToUse);
        }

        var maxCapacitySpecification = MyUsable.GetComponent<IMaxPowerSlotSpecification>();
        // Capacity comes from an IMaxPowerSlotSpecification on the usable when one is present,
        // otherwise from its required token count.
        EnergyTypeToUse.MaxAmount = maxCapacitySpecification != null
            ? maxCapacitySpecification.MaxCapacityOfAssignedPowerSlot
            : MyUsable.RequiredAmountOfTokens;
    }
}
