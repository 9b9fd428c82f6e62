/*
 * While a wave is running, fires the usable of the first slot that is unlocked, holds a usable and
 * is selected. It then asks the SpecialPowerSelector, if one is registered, whether the next power
 * should be selected.
 */
using System.Linq;
using UnityEngine;

public class ControllerActivatedCurrentSpecialPower : MonoBehaviour
{
    [SerializeField] private SpecialPowerSlotProxy[] slots;

    private RAGameManager gameManager;

    private void Start() {
        gameManager = RAGameManager.FindInstance();
    }

    public void ActivateUsable() {
        if (!gameManager.WaveInfo.IsWaveRunning) {
            return;
        }
        
        Debug.Log("trying to activate power");
        
        // Slots are searched in array order, so if several are selected the earliest one wins; no
        // match means nothing fires.
        PowerSlot slot = slots.Select(t => t.Slot).FirstOrDefault(t => t.IsUnlocked && t.MyUsable != null && t.Selected);

        if (slot == null) {
            return;
        }

        slot.MyUsable.Selected();
        GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SpecialPowerSelector>()?.CheckIfNextPowerShouldBeSelected();
    }
}
