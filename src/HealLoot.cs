/*
 * Looting heals the looter's character by Amount; the looter must carry a CharacterBehaviour, and
 * IsBlockedForPlayer reports true.
 */
using UnityEngine;

public class HealLoot : AbstractCurrencyLoot, IPlayerLootBlock
{
    [SerializeField]
    private int amount;

    public int Amount
    {
        get => amount;
        set => amount = value;
    }

    protected override void lootImpl()
    {
        Looter.GetComponent<CharacterBehaviour>().Character.Stats.Heal(Amount);
        lootAnimation();
    }

    public bool IsBlockedForPlayer => true;
}
