/*
 * Fires the usable of one configured special power slot, doing nothing when no wave is running,
 * the slot is locked or the slot holds no usable.
 */
using UnityEngine;

public class ControllerActivatedSpecialSlot : MonoBehaviour
{
    [SerializeField]
    private SpecialPowerSlotProxy slot;

    private RAGameManager gameManager;

    private void Start() {
        gameManager = RAGameManager.FindInstance();
    }

    public void ActivateUsable()
    {
        if (!gameManager.WaveInfo.IsWaveRunning)
        {
            return;
        }
        if (!slot.Slot.IsUnlocked)
        {
            return;
        }
        if (slot.Slot.MyUsable == null)
        {
            return;
        }

        slot.Slot.MyUsable.Selected();
    }
}
