using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An item carried along the factory's conveyor belts; a combined item holds the kinds of all its
/// ingredients.
/// </summary>
public class FactoryItem : MonoBehaviour
{
    [SerializeField] private List<FactoryItemType> itemTypes = new List<FactoryItemType>();

    public List<FactoryItemType> ItemTypes => itemTypes;
}
