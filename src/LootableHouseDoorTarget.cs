using UnityEngine;

/// <summary>
/// Marks the door of a house: survivors walk to it to search the house and leave through it.
/// </summary>
public class LootableHouseDoorTarget : MonoBehaviour
{
}
