/*
 * Unlocks once the amount in a subclass-chosen balance reaches amountNeeded, checking the current
 * amount on enable and again on every BalanceChanged event.
 */
using UnityEngine;

public abstract class AbstractCurrencyStockpileAchievement : AbstractAchievement
{
    [SerializeField]
    private int amountNeeded = default;

    protected GameBalance gameBalance;

    private int currentAmount;

    protected abstract IBalance TargetBalance { get; }

    protected override void OnEnable()
    {
        base.OnEnable();
        gameBalance = GameBalance.Instance;
        TargetBalance.BalanceChanged += BalanceChanged;
        BalanceChanged(TargetBalance.Amount);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // gameBalance is set only in OnEnable, so it marks that the subscription was made.
        if (gameBalance != null)
        {
            TargetBalance.BalanceChanged -= BalanceChanged;
        }
    }

    private void BalanceChanged(float newBalance)
    {
        // The float balance is truncated, so 9.9 counts as 9 against an amountNeeded of 10.
        currentAmount = (int) newBalance;
        CheckAchievement();
    }

    public override void CheckAchievement()
    {
        if (currentAmount >= amountNeeded)
        {
            Unlocked = true;
        }
    }
}
