/// <summary>
/// Gives the balance overview the tool balance cut to a whole number and the temporary tools, and
/// calls balanceChanged when either changes; unsubscribing removes exactly the two handlers
/// subscribing added.
/// </summary>
public class ToolBalanceOverview : AbstractBalanceOverview
{
    protected override long currency => (long)gameBalance.ToolBalance.Amount;

    protected override long tempCurrency => gameBalance.TemporaryBalance.Tools;

    protected override void SubscribeToBalance()
    {
        gameBalance.ToolBalance.BalanceChanged += balanceChanged;
        gameBalance.TemporaryBalanceChanged += balanceChanged;
    }

    protected override void UnsubscribeToBalance()
    {
        gameBalance.ToolBalance.BalanceChanged -= balanceChanged;
        gameBalance.TemporaryBalanceChanged -= balanceChanged;
    }
}
