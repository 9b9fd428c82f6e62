using UnityEngine;

/// <summary>
/// Currency pickup (parts, food or tools) that is dragged to a survivor and carried in its loot
/// sack until the squad is back at base.
/// </summary>
public class ScrapItem : AbstractCurrencyLoot, IPlayerLootBlock
{
    [SerializeField] private GameBalance.GameEconomyAmount currencyAmount;

    public GameBalance.GameEconomyAmount CurrencyAmount
    {
        get => currencyAmount;
        set => currencyAmount = value;
    }

    // Only a survivor can carry it, so the player cannot click it away.
    public bool IsBlockedForPlayer => true;

    protected override void lootImpl()
    {
        if (Looter == null)
        {
            WasLootet = false;
            return;
        }

        Looter.AddLootToInventory(gameObject);
        // The item stays with the sack (hidden) until it is dropped again or pooled at wave end.
        lootAnimation(false, () => gameObject.SetActive(false));
    }
}
