/*
 * Switches the scene's LootableHouseSpawner so that all houses are lootable while the modifier is
 * active.
 */
using UnityEngine;

namespace Assets.Scripts.Daily
{
    public class AllHousesLootableDailyMod : AbstractDailyGameModifier
    {
        private LootableHouseSpawner lootSpawner;
        
        public override void ActivateModifier()
        {
            lootSpawner = FindObjectOfType<LootableHouseSpawner>();
            // If the scene has no spawner, both activation and disabling do nothing.
            if (this.lootSpawner != null)
                this.lootSpawner.MakeAllHousesLootable = true;
        }

        public override void DisableModifier()
        {
            if (this.lootSpawner != null)
                this.lootSpawner.MakeAllHousesLootable = false;
        }
    }
}
