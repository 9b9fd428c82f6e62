/*
 * Loot that, when taken, marks the final wave controller as holding a door key, then plays the
 * loot animation.
 */
using UnityEngine;

public sealed class LootableFactoryKey : AbstractCurrencyLoot, ISurvivorLootBlock {
    protected override void startImpl() { }

    protected override void lootImpl() {
        GameObjectSingleton<FinalWaveController>.Instance.HasADoorKey = true;
        lootAnimation(true, null);
    }

    public bool IsBlockedForSurvivors => false;
}
