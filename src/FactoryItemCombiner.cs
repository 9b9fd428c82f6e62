/*
 * Counts incoming item types against a multiset of needed types and, once every needed count is
 * met, spends one full set and sends its output item. Each received item is destroyed after
 * counting, whether or not any of its types were useful, and nothing is counted while the machine
 * is stopped.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Collects the item kinds it needs from the items it receives and, once all are there, sends its
/// output item on.
/// </summary>
public class FactoryItemCombiner : AbstractFactoryMachine
{
    [SerializeField] private SpriteRenderer outputDisplay;

    private readonly List<FactoryItemType> itemsNeeded = new List<FactoryItemType>();
    private readonly List<FactoryItemType> collected = new List<FactoryItemType>();
    private FactoryItem outputItem;

    public List<FactoryItemType> ItemsNeeded => itemsNeeded;

    public FactoryItem OutputItem => outputItem;

    public void AddAsItemsNeeded(IEnumerable<FactoryItemType> itemTypes)
    {
        itemsNeeded.AddRange(itemTypes);
    }

    public void SetOutputItem(FactoryItem item)
    {
        outputItem = item;
        if (outputDisplay != null)
        {
            SpriteRenderer itemRenderer = item != null ? item.GetComponentInChildren<SpriteRenderer>(true) : null;
            outputDisplay.sprite = itemRenderer != null ? itemRenderer.sprite : null;
        }
    }

    public override void ReceiveItem(FactoryItem item)
    {
        if (!Stopped)
        {
            foreach (var itemType in item.ItemTypes)
            {
                // Comparing against the needed count caps each type, so surplus copies are
                // dropped: with needed [A, A, B], a third A is ignored.
                if (countOf(collected, itemType) < countOf(itemsNeeded, itemType))
                {
                    collected.Add(itemType);
                }
            }
        }
        Destroy(item.gameObject);

        // An empty needed list never produces output.
        if (Stopped || itemsNeeded.Count == 0 || !hasAllNeeded())
        {
            return;
        }
        // Removing once per needed entry spends exactly one set: needed [A, A, B] with collected
        // [A, B, A] leaves collected empty before the output is sent.
        foreach (var itemType in itemsNeeded)
        {
            collected.Remove(itemType);
        }
        SendItem(outputItem);
    }

    private bool hasAllNeeded()
    {
        // Distinct avoids checking a repeated type twice; each type's collected count must reach
        // its needed count.
        return itemsNeeded.Distinct().All(t => countOf(collected, t) >= countOf(itemsNeeded, t));
    }

    private static int countOf(List<FactoryItemType> list, FactoryItemType itemType)
    {
        int count = 0;
        foreach (var t in list)
        {
            if (t == itemType)
            {
                count++;
            }
        }
        return count;
    }
}
