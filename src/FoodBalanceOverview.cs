/// <summary>
/// Supplies the base balance overview with the food balance, truncated to long, and the temporary
/// food amount. It calls balanceChanged when either the food balance or the temporary balance
/// changes.
/// </summary>
public class FoodBalanceOverview : AbstractBalanceOverview
{
    protected override long currency => (long)gameBalance.FoodBalance.Amount;

    protected override long tempCurrency => gameBalance.TemporaryBalance.Food;

    protected override void SubscribeToBalance()
    {
        gameBalance.FoodBalance.BalanceChanged += balanceChanged;
        gameBalance.TemporaryBalanceChanged += balanceChanged;
    }

    protected override void UnsubscribeToBalance()
    {
        gameBalance.FoodBalance.BalanceChanged -= balanceChanged;
        gameBalance.TemporaryBalanceChanged -= balanceChanged;
    }
}
