/*
 * Holds one equipable per slot and keeps the item's IsEquipped flag in step with its being in the
 * slot. It raises events when the content or the unlock state changes.
 */
using System;

public abstract class GenericSlot<TContentType> : ISlot<TContentType> where TContentType : class, IEquipable
{
    public event Action<ISlot<TContentType>, TContentType> SlotEquipChanged;
    public event Action<ISlot<TContentType>, bool> SlotUnlockStatusChanged;

    private TContentType equippedContent;

    public TContentType EquippedContent
    {
        get => equippedContent;
        private set
        {
            equippedContent = value;
            SlotEquipChanged?.Invoke(this, equippedContent);
        }
    }

    private bool isUnlocked;

    public bool IsUnlocked
    {
        get => isUnlocked;
        set
        {
            isUnlocked = value;
            SlotUnlockStatusChanged?.Invoke(this, isUnlocked);
        }
    }

    /// <summary>
    /// Sets the flag directly, so unlike the IsUnlocked setter it raises no
    /// SlotUnlockStatusChanged.
    /// </summary>
    public void Unlock()
    {
        isUnlocked = true;
    }

    public void Equip(TContentType item)
    {
        // Equipping null clears the slot instead.
        if (item == null)
        {
            Unequip();
            return;
        }

        // The content changes and the event fires before the item is flagged as equipped, so
        // SlotEquipChanged listeners still see the item's previous IsEquipped.
        EquippedContent = item;
        item.IsEquipped = true;
    }

    public void Unequip()
    {
        if (EquippedContent != null)
        {
            // Clears the old item's flag before the slot empties; SlotEquipChanged then reports
            // null.
            EquippedContent.IsEquipped = false;
        }

        EquippedContent = null;
    }
}
