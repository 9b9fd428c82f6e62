/*
 * Points the stockpile achievement at the food balance.
 */
using UnityEngine;
public class StockpileFoodAchievement : AbstractCurrencyStockpileAchievement
{
    protected override IBalance TargetBalance => gameBalance.FoodBalance;

}
