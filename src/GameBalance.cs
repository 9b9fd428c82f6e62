/*
 * Holds the parts, food and tool balances plus a separate temporary amount, in one shared instance
 * created on first use. AddAmount and ReduceAmount push a GameEconomyAmount into all three
 * balances. Each Sufficient check compares one balance with one field, and passes whenever that
 * field is zero. SubtractStandardThenTemporaryBalance spends parts from the standard balance first
 * and takes the rest from the temporary amount. It then removes scrap items of matching value from
 * alive survivors' loot sacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameBalance : IGameBalanceAdder
{
    private static GameBalance _instance;

    private GameBalance()
    {
        PartsBalance = new PartsBalance();
        FoodBalance = new FoodBalance();
        ToolBalance = new ToolBalance();
    }

    /// <summary>
    /// Created on first access; every caller after that shares this instance.
    /// </summary>
    public static GameBalance Instance => _instance ?? (_instance = new GameBalance());

    public PartsBalance PartsBalance { get; }
    public FoodBalance FoodBalance { get; }

    public ToolBalance ToolBalance { get; }

    [Serializable]
    public struct GameEconomyAmount
    {
        public long Parts;
        public long Food;
        public long Tools;
    }

    /// <summary>
    /// Kept apart from the real balances. GameEconomyAmount is a struct, so a change means copying
    /// it, editing the copy and assigning it back, which is what raises TemporaryBalanceChanged.
    /// </summary>
    private GameEconomyAmount _tempBalance;

    public event Action<GameEconomyAmount> TemporaryBalanceChanged;
    public GameEconomyAmount TemporaryBalance { get => _tempBalance;
        set {
            _tempBalance = value;
            TemporaryBalanceChanged?.Invoke(_tempBalance);
        }
    }

    public GameEconomyAmount AddAmount(GameEconomyAmount amount)
    {
        PartsBalance.AddAmount(amount.Parts);
        FoodBalance.AddAmount(amount.Food);
        ToolBalance.AddAmount(amount.Tools);
        return amount;
    }

    public GameEconomyAmount ReduceAmount(GameEconomyAmount amount)
    {
        // No floor is applied, so callers such as ActivatablesActivator check SufficientFunds
        // before reducing.
        PartsBalance.AddAmount(-amount.Parts);
        FoodBalance.AddAmount(-amount.Food);
        ToolBalance.AddAmount(-amount.Tools);
        // Returns its argument unchanged, which callers use to report what was charged.
        return amount;
    }

    public bool SufficientFunds(GameEconomyAmount amountToCheck)
    {
        return SufficientFunds(PartsBalance.Amount, amountToCheck);
    }

    public bool SufficientFood(GameEconomyAmount amountToCheck)
    {
        return SufficientFood(FoodBalance.Amount, amountToCheck);
    }

    public bool SufficientTools(GameEconomyAmount amountToCheck)
    {
        return SufficientTools(ToolBalance.Amount, amountToCheck);
    }

    public static bool SufficientFood(float foodAmount, GameEconomyAmount amountToCheck)
    {
        // A zero cost always passes, even against a negative balance; otherwise a balance of 5
        // covers a cost of 5 but not 6.
        return amountToCheck.Food == 0 || foodAmount >= amountToCheck.Food;
    }

    public static bool SufficientTools(float toolAmount, GameEconomyAmount amountToCheck)
    {
        return amountToCheck.Tools == 0 || toolAmount >= amountToCheck.Tools;
    }

    public static bool SufficientFunds(float partsAmount, GameEconomyAmount amountToCheck)
    {
        return amountToCheck.Parts == 0 || partsAmount >= amountToCheck.Parts;
    }

    public enum InsufficientFundsType
    {
        InsufficientParts,
        InsufficientScrap,
        InsufficientPartsAndScrap,
        InsufficientTools,
        Unknown
    }

    /// <summary>
    /// Goes through alive survivors in order, taking scrap items from each loot sack until the
    /// parts taken reach useTmpParts. The last item can overshoot: needing 3 with items worth 2 and
    /// 2 removes both, which is 4 parts.
    /// </summary>
    public static void clearTmpPartsFromSurvivorLootSacks(long useTmpParts) {
        CharacterBehaviour[] survivors = GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam;

        long tmpPartsAmount = useTmpParts;

        foreach(CharacterBehaviour survivor in survivors) {
            LootSack sack = survivor.GetComponent<LootSack>();
            if(sack == null) { continue; }

            // Items are collected first and removed after the loop, so the inventory is not
            // changed while it is being enumerated.
            List<GameObject> objectsToRemove = new List<GameObject>();

            foreach(GameObject o in sack.LootInventory) {
                ScrapItem scrapItem = o.GetComponent<ScrapItem>();
                if(scrapItem == null) { continue; }

                if(tmpPartsAmount <= 0) { break; }

                tmpPartsAmount -= scrapItem.CurrencyAmount.Parts;
                objectsToRemove.Add(scrapItem.gameObject);
            }

            foreach(GameObject o in objectsToRemove) {
                sack.RemoveSpecificLoot(o);
            }

            if(tmpPartsAmount <= 0) { break; }
        }
    }

    public static void SubtractStandardThenTemporaryBalance(GameBalance balance, int amount) {
        // Example: with 10 standard parts and an amount of 15, 10 come off the standard balance
        // and 5 are left for the temporary amount.
        float partsToSubtractStandard = Mathf.Min(balance.PartsBalance.Amount, amount);
        float partsToSubtractTmp = amount - partsToSubtractStandard;

        balance.PartsBalance.AddAmount(-partsToSubtractStandard);

        // subtract tmp parts
        if(partsToSubtractTmp > 0) {
            // Only as much as the temporary amount holds is taken; with 3 temporary parts and 5
            // owed, 3 are taken, and the loot sacks are cleared by that same figure.
            long tmpPartAmountToSubtract = (long)Mathf.Min(balance.TemporaryBalance.Parts, partsToSubtractTmp);
            GameEconomyAmount tmpBalance = balance.TemporaryBalance;
            tmpBalance.Parts -= tmpPartAmountToSubtract;
            balance.TemporaryBalance = tmpBalance;

            clearTmpPartsFromSurvivorLootSacks(tmpPartAmountToSubtract);
        }
    }
}
