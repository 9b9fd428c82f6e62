using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Runs inspector events on equip and unequip.
/// </summary>
public class GenericEquipEffect : AbstractEquipEffect
{
    [SerializeField] private UnityEvent actionWhenEquipped;
    [SerializeField] private UnityEvent actionWhenUnequipped;

    [SerializeField] private bool isEffectApplied;

    /// <summary>
    /// If true, applying and removing will be applied any(!) RESPECTIVE time the object state changes (e.g. also multiple times in a row!)
    /// </summary>
    [SerializeField] private bool stateless;

    protected override void OnEquipStatusChanged(IEquipable equip)
    {
        var isEquipped = equip.IsEquipped;

        // In stateful mode each action runs only on an actual transition. In stateless mode it
        // runs on every notification.
        if (isEquipped && (!isEffectApplied || stateless))
        {
            actionWhenEquipped.Invoke();
            isEffectApplied = true;
        }
        else if (!isEquipped && (isEffectApplied || stateless))
        {
            actionWhenUnequipped.Invoke();
            isEffectApplied = false;
        }
    }
}
