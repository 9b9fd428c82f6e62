/// <summary>
/// Supplies the base balance overview with the parts balance, truncated to long, and the temporary
/// parts amount. It calls balanceChanged when either the parts balance or the temporary balance
/// changes.
/// </summary>
public class GameBalanceOverview : AbstractBalanceOverview
{
    protected override long currency => (long)gameBalance.PartsBalance.Amount;

    protected override long tempCurrency => gameBalance.TemporaryBalance.Parts;

    protected override void SubscribeToBalance()
    {
        gameBalance.PartsBalance.BalanceChanged += balanceChanged;
        gameBalance.TemporaryBalanceChanged += balanceChanged;
    }

    protected override void UnsubscribeToBalance()
    {
        gameBalance.PartsBalance.BalanceChanged -= balanceChanged;
        gameBalance.TemporaryBalanceChanged -= balanceChanged;
    }
}
