/*
 * Sets Unlocked from how many slots of the assigned manager currently hold one of possibleItems.
 * Slots are copied into a list and subscribed on enable, and every equip change recounts.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Assertions;
public sealed class HaveItemsEquippedAchievement : AbstractAchievement
{
    [SerializeField]
    private BaseItemSlotManager slotManager = null;
    [SerializeField]
    private BaseItemDefinition[] possibleItems = null;
    [SerializeField]
    private float amountNeeded = 0f;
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
        if(slots == null) { return; }
        foreach (BaseItemSlot slot in slots)
        {
            if (slot != null)
            {
                slot.SlotEquipChanged -= OnEquipChanged;
            }
        }
    }

    private void OnEquipChanged(ISlot<BaseItemDefinition> slot,BaseItemDefinition item)
    {
        CheckAchievement();
    }

    public override void CheckAchievement()
    {
        // The integer count is compared with the float amountNeeded; e.g. 2 matching slots with
        // amountNeeded 2.5 fail. Unlocked is assigned directly, so it can return to false when
        // items are removed.
        bool allExists = slots.Count((s) => possibleItems.Contains(s.EquippedContent)) >= amountNeeded;
        Unlocked = allExists;
    }
}
