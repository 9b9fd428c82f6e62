/*
 * Owns an array of slots that is rebuilt from the configured count whenever the asset is enabled
 * or cleared, and unlocks slots one at a time. Unlocked slots are treated as a prefix of the
 * array: NextLockedSlot indexes by the unlocked count, while UnlockNextSlot picks the first locked
 * slot.
 */
using System;
using System.Linq;
using UnityEngine;

public abstract class GenericSlotManager<TSlotType, TContentType> : ScriptableObject,
    ISlotManager<TSlotType, TContentType> where TSlotType : ISlot<TContentType>, new()
    where TContentType : class, IEquipable
{
    [SerializeField] private int numSlots = 9;
    /// <summary>
    /// The count GenerateSlots uses; TrimSlots can lower it below numSlots until the next Clear.
    /// </summary>
    private int actualNumberOfSlots;
    public abstract int NextSlotCost { get; }


    public TSlotType[] Slots { get; private set; }

    public int NumSlots => actualNumberOfSlots;
    public int UnlockedSlotCount => Slots.Where(t => t.IsUnlocked).ToArray().Length;

    /// <summary>
    /// For example, 3 of 9 unlocked gives Slots[3]; with all unlocked it gives default.
    /// </summary>
    public TSlotType NextLockedSlot => UnlockedSlotCount < Slots.Length ? Slots[UnlockedSlotCount] : default;

    public event Action<TSlotType> OnSlotUnlocked;

    private void OnEnable()
    {
        Clear();
    }

    public void Clear()
    {
        actualNumberOfSlots = numSlots;
        GenerateSlots();
    }

    public void TrimSlots(int newAmount)
    {
        actualNumberOfSlots = newAmount;
        if (Slots.Length > newAmount)
        {
            // Only shrinks: a larger amount keeps the current array, though NumSlots reports the
            // new value.
            Slots = Slots.Take(newAmount).ToArray();
        }
    }

    private void GenerateSlots()
    {
        Slots = new TSlotType[NumSlots];
        for (var i = 0; i < Slots.Length; i++)
        {
            Slots[i] = new TSlotType();
        }
    }

    public void UnlockNextSlot()
    {
        if (UnlockedSlotCount >= Slots.Length)
        {
            return;
        }

        var nextSlotToUnlock = Slots.FirstOrDefault(t => !t.IsUnlocked);
        if (nextSlotToUnlock == null)
        {
            return;
        }

        nextSlotToUnlock.Unlock();
        // Uses Unlock, so only OnSlotUnlocked fires, not the slot's SlotUnlockStatusChanged.
        OnSlotUnlocked?.Invoke(nextSlotToUnlock);
    }
}
