/*
 * Tells all subscribers of EquipUsed that an equipable was used.
 */
using System;

public class BaseEquipUsageNotifications
{
    public event Action<IEquipable> EquipUsed;

    public void NotifyUse(IEquipable equipable)
    {
        EquipUsed?.Invoke(equipable);
    }
}
