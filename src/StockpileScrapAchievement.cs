using UnityEngine;
public class StockpileScrapAchievement : AbstractCurrencyStockpileAchievement
{
    /// <summary>
    /// Stockpile target is the parts (scrap) balance.
    /// </summary>
    protected override IBalance TargetBalance => gameBalance.PartsBalance;
}
