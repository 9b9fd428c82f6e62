/*
 * Room slot manager using the generic slot logic, with a next-slot cost of zero.
 */
using UnityEngine;

public class RoomSlotManager : GenericSlotManager<RoomSlot, RoomDefinition>
{
    public override int NextSlotCost
    {
        get { return 0; }
    }
}
