/*
 * Each time the object is enabled, reports the inspector-assigned equipable to the usage
 * notification factory.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class OnEnableFeedbackForEquipEffect : MonoBehaviour
{

    [SerializeField]
    [ValidateInput("IsIequipable", "Equipable needs to implement IEquipable", InfoMessageType.Error)] 
    private UnityEngine.Object equipableHolder;

    private IEquipable equipable;

    /// <summary>
    /// equipable is taken from equipableHolder and passed on.
    /// </summary>
    private void OnEnable() 
    {
        // The as-cast gives null for a holder that does not implement IEquipable, and that null is
        // passed on to NotifyUse.
        equipable = equipableHolder as IEquipable;
        BaseEquipUsageNotificationsFactory.Instance.NotifyUse(equipable);
    }
}
