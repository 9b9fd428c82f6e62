/*
 * While active, each WaveStarted event adds amount pooled instances of prefab to the loot sack of
 * the last character it was activated for. Activate must run before Disable, because Disable
 * unsubscribes through the manager stored here.
 */
using UnityEngine;

public class LeaderStartScrap : AbstractCharacterBoostEffect {
    [SerializeField] private int amount;
    [SerializeField] private string description;

    public override string Description => string.Format(Loca.Get(description), amount);

    private RAGameManager manager;
    private LootSack myLoot;
    [SerializeField] private GameObject prefab;

    public override void ActivateBoostForCharacter(CharacterBehaviour character) {
        manager = RAGameManager.FindInstance();
        myLoot = character.GetComponent<LootSack>();
        manager.WaveStarted += GiveStartScrap;
    }

    private void GiveStartScrap(int wave) {
        for (int i = 0; i < amount; i++) {
            // The pool is asked for an instance by the prefab's Transform.
            GameObject scrap = DDPoolFactory.Instance.Pool.RequestInstance(prefab.transform).gameObject;
            myLoot.AddLootToInventory(scrap);
        }
    }

    public override void DisableBoostForCharacter(CharacterBehaviour character) {
        manager.WaveStarted -= GiveStartScrap;
    }
}
