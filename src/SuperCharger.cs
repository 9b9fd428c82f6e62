/*
 * Refreshes slotsToRefresh energy slots for the Usable on this object through EnergyRefiller; the
 * Button attribute lets the inspector run it.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public class SuperCharger : MonoBehaviour
{
    [SerializeField]
    private int slotsToRefresh;

    public void SetSlotCount(int count)
    {
        slotsToRefresh = count;
    }
    [Button]
    public void SuperCharge()
    {
        Usable powerUsable = GetComponent<Usable>();

        // The refill list holds just this power's Usable.
        var usables = new List<Usable>() { powerUsable };

        EnergyRefiller.FindAndRefreshSlots(slotsToRefresh, usables);
    }
}
