using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps a loot-giving map event to runs in which the player still lacks one of its items.
/// </summary>
[CreateAssetMenu(menuName = "RA/Events/Map Event Item Restriction")]
public class MapEventItemRestriction : ScriptableObject
{
    [SerializeField]
    private Inventory inventory;

    [SerializeField]
    private AbstractScriptableObjectList items;

    public bool IsMissingAnItem => items.Objects<IEquipable>().Except(inventory.EquipablesInInventory).Any();
}
