/*
 * Unlocks once every slot of the assigned RoomSlotManager holds a room. Slots are captured and
 * subscribed on enable, and each equip change re-evaluates all of them.
 */
using System.Linq;
using UnityEngine;
public class FillAllRoomSlotsAchievement : AbstractAchievement
{
    [SerializeField]
    private RoomSlotManager slotManager = null;

    private RoomSlot[] slots = null;
    protected override void OnEnable()
    {
        base.OnEnable();
        slots = slotManager.Slots;
        foreach (RoomSlot slot in slots)
        {
            slot.SlotEquipChanged += OnEquipChanged;
        }
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        if(slots == null) { return; }
        foreach (RoomSlot slot in slots)
        {
            if (slot != null)
            {
                slot.SlotEquipChanged -= OnEquipChanged;
            }
        }
    }

    private void OnEquipChanged(ISlot<RoomDefinition> slot,RoomDefinition item)
    {
        CheckAchievement();
    }

    public override void CheckAchievement()
    {
        // The result is assigned directly, so a later check with an empty slot assigns false; an
        // empty slot array yields true.
        Unlocked = slots.All((s) => s.EquippedContent != null);
    }
}
