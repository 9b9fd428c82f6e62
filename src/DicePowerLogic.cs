/*
 * Lets an equipped dice power stand in for a copied power during a run. The copied power comes
 * from the base class's GetItemForCurrentWave and is refreshed at start and each time the truck
 * arrives at base. Slot change events track which power slot holds the dice. When the truck leaves
 * base, that slot is given the copied power or emptied; when the truck leaves the map, the dice is
 * put back. Both swaps and the panel refreshes run on DOTween delays.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class DicePowerLogic : RandomEquippableForDay
{
    [Header("Dice")]
    [SerializeField]
    private SpecialPowerSlotManager slotManager;

    [SerializeField]
    private float effectDelay = 0.5f;

    [SerializeField]
    private SpecialPowerDefinition dicePowerDefinition;

    [SerializeField]
    private SpecialPowerDefinition chosenPower;

    private PowerSlot[] slots;

    private PowerSlot slotWithDiceEquipped;

    private SurvivorTruck truck;

    /// <summary>
    /// True from the moment the copy is scheduled until the dice is restored. While it is set, slot
    /// change events are ignored, so events fired during the swap leave slotWithDiceEquipped
    /// unchanged.
    /// </summary>
    private bool effectActive;

    protected override IEquipable restrictedItem => dicePowerDefinition;

    public bool ShouldDisplayCopiedItem => playerInventory.EquipablesInInventory.Contains(dicePowerDefinition);
    public SpecialPowerDefinition DicePowerDefinition => dicePowerDefinition;
    public SpecialPowerDefinition ChosenPower => chosenPower;

    protected override void Start()
    {
        base.Start();
        RefreshCopiedItem();

        truck = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>();
        truck.OnLeavingBase += ActivateDiceEffect;
        truck.OnLeavingMap += DisableDiceEffect;
        truck.OnArrivedAtBase += RefreshCopiedItem;

        slots = slotManager.Slots;
        foreach (PowerSlot slot in slots)
        {
            slot.SlotEquipChanged += SlotEquipChanged;
            // Called once per slot to pick up what is already equipped. If several slots hold the
            // dice, the last one in the array is the one kept.
            SlotEquipChanged(slot, slot.EquippedContent);
        }
    }

    private void OnDestroy()
    {
        foreach (PowerSlot slot in slots)
        {
            if (slot != null)
            {
                slot.SlotEquipChanged -= SlotEquipChanged;
            }
        }

        if (truck != null)
        {
            truck.OnLeavingBase -= ActivateDiceEffect;
            truck.OnLeavingMap -= DisableDiceEffect;
            truck.OnArrivedAtBase -= RefreshCopiedItem;
        }
    }

    private void SlotEquipChanged(ISlot<SpecialPowerDefinition> slot, SpecialPowerDefinition equippedContent)
    {
        if (effectActive)
        {
            return;
        }

        PowerSlot powerSlot = slot as PowerSlot;
        if (equippedContent == dicePowerDefinition)
        {
            slotWithDiceEquipped = powerSlot;
        }
        else if (powerSlot == slotWithDiceEquipped)
        {
            slotWithDiceEquipped = null;
        }
    }

    private void RefreshCopiedItem()
    {
        chosenPower = GetItemForCurrentWave() as SpecialPowerDefinition;
    }

    public void ActivateDiceEffect()
    {
        if (slotWithDiceEquipped != null)
        {
            effectActive = true;

            DOVirtual.DelayedCall(effectDelay, delegate
            {
                if (chosenPower == null)
                {
                    // No power could be copied for this wave, so the dice slot stays empty until
                    // DisableDiceEffect equips the dice again.
                    slotWithDiceEquipped.Unequip();
                }
                else
                {
                    slotWithDiceEquipped.Equip(chosenPower);
                    if (dicePowerDefinition.IsUpgraded)
                    {
                        chosenPower.Upgrade.IsEquipped = true;
                    }
                }
            });

            // The panel refresh runs at twice the delay. With the default 0.5 seconds, it runs at
            // 1 second, after the swap at 0.5 seconds.
            DOVirtual.DelayedCall(effectDelay * 2f, delegate
            {
                GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SpecialPowerSlotsPanel>().UpdatePowers();
            });
        }
    }

    private void DisableDiceEffect()
    {
        if (slotWithDiceEquipped != null)
        {
            DOVirtual.DelayedCall(effectDelay, delegate
            {
                if (slotWithDiceEquipped.EquippedContent != null)
                {
                    // The dice's own upgrade flag is left untouched. Only a copied power has its
                    // upgrade unmarked before the dice is re-equipped.
                    if (slotWithDiceEquipped.EquippedContent != dicePowerDefinition)
                    {
                        slotWithDiceEquipped.EquippedContent.Upgrade.IsEquipped = false;
                    }
                    slotWithDiceEquipped.EquippedContent.IsEquipped = false;
                }
                slotWithDiceEquipped.Equip(dicePowerDefinition);
                effectActive = false;
            });

            DOVirtual.DelayedCall(effectDelay * 2f, delegate
            {
                GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SpecialPowerSlotsPanel>().UpdatePowers();
            });
        }
    }
}
