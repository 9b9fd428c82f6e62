using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Reports a use of the equipable every time this object is enabled.
/// </summary>
public class OnEnableFeedbackForEquipEffect : MonoBehaviour
{

    [SerializeField]
    [ValidateInput("IsIequipable", "Equipable needs to implement IEquipable", InfoMessageType.Error)] 
    private UnityEngine.Object equipableHolder;

    private IEquipable equipable;

    /// <summary>
    /// equipable is passed as it stands; nothing here assigns it from equipableHolder.
    /// </summary>
    private void OnEnable() 
    {
        BaseEquipUsageNotificationsFactory.Instance.NotifyUse(equipable);
    }
}
