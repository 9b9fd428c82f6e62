/*
 * Adds a configured buff to a buff accounting while the watched item is equipped and removes it
 * when the item is unequipped. The buff is keyed by this component.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class BuffEquipEffect : AbstractEquipEffect
{
    private IBuffAccounting buffAccounting;

    [Header("Buff Values")]
    [SerializeField]
    [ValidateInput("IsBuffAccounting", "Buff Holder needs to implement IBuffAccounting", InfoMessageType.Error)]
    private Object buffHolder;

    [SerializeField] private BuffType buffType;
    [SerializeField] private float value;

    private void Awake()
    {
        // Resolved once in Awake; if the holder is not an IBuffAccountingProvider, buffAccounting
        // stays null.
        if (buffHolder is IBuffAccountingProvider provider)
        {
            buffAccounting = provider.BuffAccounting;
        }
    }

    protected override void OnEquipStatusChanged(IEquipable obj)
    {
        // The buff type enum is passed to the accounting as its int value.
        var cachedBuffType = (int) buffType;
        if (obj.IsEquipped)
        {
            buffAccounting.AddBuff(this, cachedBuffType, value);
        }
        else
        {
            buffAccounting.RemoveBuff(this, cachedBuffType);
        }
    }
}
