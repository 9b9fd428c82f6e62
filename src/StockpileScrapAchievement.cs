using UnityEngine;
public class StockpileScrapAchievement : AbstractCurrencyStockpileAchievement
{
    /// <summary>
    /// Stockpile target is the tool balance.
    /// </summary>
    protected override IBalance TargetBalance => gameBalance.ToolBalance;
}
