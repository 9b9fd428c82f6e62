/*
 * Base for components that react when an equipable item's equipped state changes. On enable it
 * casts the inspector-assigned object to IEquipable, subscribes to its EquipStatusChanged event
 * and calls the subclass handler once, so the effect matches the current state. On disable it
 * unsubscribes.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public abstract class AbstractEquipEffect : MonoBehaviour
{
    [ValidateInput("IsIequipable", "Equipable needs to implement IEquipable", InfoMessageType.Error)] [SerializeField]
    private Object equipableHolder;

    private IEquipable equipable;

    protected abstract void OnEquipStatusChanged(IEquipable obj);

    private void OnDisable()
    {
        if (equipable != null)
        {
            equipable.EquipStatusChanged -= OnEquipStatusChanged;
        }
    }

    private void OnEnable()
    {
        setupEquip();
        // initialize
        OnEquipStatusChanged(equipable);
    }

    private void setupEquip()
    {
        if (equipable == null)
        {
            // The cast runs only while nothing is cached, so later enables reuse the first
            // non-null result.
            equipable = equipableHolder as IEquipable;
        }

        if (equipable != null)
        {
            equipable.EquipStatusChanged += OnEquipStatusChanged;
        }
    }
}
