/*
 * Points the stockpile achievement at the tool balance.
 */
using UnityEngine;
public class StockpileToolsAchievement : AbstractCurrencyStockpileAchievement
{
    protected override IBalance TargetBalance => gameBalance.ToolBalance;
}
