/*
 * Sets Unlocked from whether every slot of the assigned item slot manager holds content. Slots are
 * copied to a list and subscribed on enable, and each equip change re-evaluates all of them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class UnlockAllItemSlotsAchievement : AbstractAchievement
{
    [SerializeField]
    private BaseItemSlotManager slotManager = null;
    private List<BaseItemSlot> slots = new List<BaseItemSlot>();
    protected override void OnEnable()
    {
        base.OnEnable();
        slots = slotManager.Slots.ToList();
        foreach (BaseItemSlot slot in slots)
        {
            slot.SlotEquipChanged += OnEquipChanged;
        }
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        if (slots == null) { return; }
        foreach (BaseItemSlot slot in slots)
        {
            if (slot != null)
            {
                slot.SlotEquipChanged -= OnEquipChanged;
            }
        }
    }

    private void OnEquipChanged(ISlot<BaseItemDefinition> slot, BaseItemDefinition item)
    {
        CheckAchievement();
    }

    public override void CheckAchievement()
    {
        // The result is assigned directly rather than only set true, so one emptied slot makes the
        // next check assign false; an empty slot list gives true.
        bool allExists = slots.All((s) => s.EquippedContent != null);
        Unlocked = allExists;
    }
}
