/*
 * Manages a copycat item that mirrors another item chosen per wave. Setup runs once, hooking the
 * truck's arrival at base to re-pick the chosen item. Activation and upgrade flags both route
 * through CheckEquipStatus, which equips or unequips. Equipping first clears whatever was flagged
 * before, so at most one copied item and one upgrade are marked equipped.
 */
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

public class CopycatItemLogic : RandomEquippableForDay {
    [SerializeField]
    [HeaderAttribute("Copycat")]
    private BaseItemDefinition chosenItem;
    [SerializeField]
    private BaseItemDefinition copyCatItem;

    private SurvivorTruck truck;

    private bool activeEffect;
    private bool usingUpgrade;
    private bool hasSetup;

    private BaseItemDefinition equippedItem;

    private BaseItemDefinition equippedUpgrade;

    protected override IEquipable restrictedItem => copyCatItem;

    public bool ShouldDisplayCopiedItem => playerInventory.EquipablesInInventory.Contains(copyCatItem);

    public BaseItemDefinition ChosenItem => chosenItem;

    public BaseItemDefinition CopyCatItem => copyCatItem;


    protected override void Start() {
        base.Start();
        Setup();
    }

    private void OnDestroy() {
        if (truck != null) truck.OnArrivedAtBase -= RefreshCopiedItem;
    }

    private void Setup() {
        // Guards against subscribing to the truck twice.
        if (hasSetup) return;
        hasSetup = true;
        truck = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>();
        truck.OnArrivedAtBase += RefreshCopiedItem;
        RefreshCopiedItem();
    }

    private void RefreshCopiedItem() {
        chosenItem = GetItemForCurrentWave() as BaseItemDefinition;
        // A newly chosen item replaces the previous one only while the effect is active; otherwise
        // it waits for activation.
        if (activeEffect) EquipCurrentItem();
    }

    public void ActivateCopyCat() {
        activeEffect = true;
        CheckEquipStatus();
    }

    public void DisableCopyCat() {
        activeEffect = false;
        CheckEquipStatus();
    }

    /// <summary>
    /// Toggling the upgrade while the copycat is inactive just unequips, and the flag applies on
    /// the next activation.
    /// </summary>
    public void ActivateUpgrade() {
        usingUpgrade = true;
        CheckEquipStatus();
    }

    public void DisableUpgrade() {
        usingUpgrade = false;
        CheckEquipStatus();
    }

    private void CheckEquipStatus() {
        if (activeEffect) {
            EquipCurrentItem();
        } else {
            UnequipCurrentItem();
        }
    }

    public void EquipCurrentItem() {
        // Before Setup the truck is not hooked and no item is chosen, so equip and unequip do
        // nothing.
        if (!hasSetup) return;
        UnequipCurrentItem();
        // With no item for this wave the earlier unequip leaves nothing equipped.
        if (chosenItem == null) return;
        equippedItem = chosenItem;
        equippedItem.IsEquipped = true;
        if (usingUpgrade) {
            equippedUpgrade = chosenItem.Upgrade as BaseItemDefinition;
            equippedUpgrade.IsEquipped = true;
        }
    }

    public void UnequipCurrentItem() {
        if (!hasSetup) return;
        if (equippedItem != null) {
            equippedItem.IsEquipped = false;
            equippedItem = null;
        }

        if (equippedUpgrade != null) {
            equippedUpgrade.IsEquipped = false;
            equippedUpgrade = null;
        }
    }
}
