/*
 * Marks every upgradable item in a configured inventory as upgraded, covering both the items
 * present shortly after activation and any added later, until the modifier is disabled. Subclasses
 * refresh their own panel after the first pass.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Object = System.Object;

namespace Assets.Scripts.Daily
{
    public abstract class AbstractUpgradeInventoryDailyMod : AbstractDailyGameModifier
    {
        [SerializeField] 
        private Inventory inventory;

        protected abstract void RefreshPanel();
        
        public override void ActivateModifier()
        {
            // Runs after 0.1 seconds of scaled time, since the false argument makes the delay
            // respect time scale. It then refreshes the panel once; items added later are upgraded
            // by the ItemAdded handler without a refresh.
            DOVirtual.DelayedCall(0.1f, () =>
            {
                foreach (var item in this.inventory.EquipablesInInventory)
                    UpgradeItem(item);
                
                RefreshPanel();
            }, false);

            this.inventory.ItemAdded += Upgrade;
        }

        private void Upgrade(IEquipable item, bool systemAdd)
        {
            UpgradeItem(item);
        }

        private static void UpgradeItem(IEquipable item)
        {
            if (item is IEquipUpgradable u)
                u.IsUpgraded = true;
        }

        public override void DisableModifier()
        {
            this.inventory.ItemAdded -= Upgrade;
        }
    }
}
