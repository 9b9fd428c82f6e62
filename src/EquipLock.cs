/*
 * Reports a usable as locked unless the watched item is equipped. With no IEquipable assigned, it
 * is always locked.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class EquipLock : MonoBehaviour, IUsableLock
{
    [ValidateInput("IsIequipable", "Equipable needs to implement IEquipable", InfoMessageType.Error)] [SerializeField]
    private Object equipableHolder;

    private IEquipable equipable;

    public bool IsLocked
    {
        get
        {
            setupEquip();
            return equipable == null || !equipable.IsEquipped;
        }
    }

    private void setupEquip()
    {
        // A non-null cast result is cached; a null result is retried on each check.
        if (equipable != null)
        {
            return;
        }

        equipable = equipableHolder as IEquipable;
    }
}
