using System;
using DG.Tweening;
using UnityEngine;
using Object = System.Object;

namespace Assets.Scripts.Daily
{
    /// <summary>
    /// Upgrades every item in the inventory now and every item added later, until disabled.
    /// </summary>
    public abstract class AbstractUpgradeInventoryDailyMod : AbstractDailyGameModifier
    {
        [SerializeField] 
        private Inventory inventory;

        protected abstract void RefreshPanel();
        
        public override void ActivateModifier()
        {
            // Existing items are upgraded after a tenth of a second, but the add hook is
            // registered at once, so items added in between are handled too.
            DOVirtual.DelayedCall(0.1f, () =>
            {
                foreach (var inventoryEquipablesInInventory in this.inventory.EquipablesInInventory)
                    UpgradeItem(inventoryEquipablesInInventory);
                
                RefreshPanel();
            }, false);

            this.inventory.ItemAdded += Upgrade;
        }

        private void Upgrade(IEquipable arg1, bool arg2)
        {
            UpgradeItem(arg1);
        }

        private static void UpgradeItem(IEquipable arg1)
        {
            if (arg1 is IEquipUpgradable u)
                u.IsUpgraded = true;
        }

        public override void DisableModifier()
        {
            // Items already upgraded stay upgraded.
            this.inventory.ItemAdded -= Upgrade;
        }
    }
}
