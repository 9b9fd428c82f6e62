/*
 * Room slot holding a RoomDefinition, with all behaviour inherited from GenericSlot.
 */
using UnityEngine;

public class RoomSlot : GenericSlot<RoomDefinition>
{

}
