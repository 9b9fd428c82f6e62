/*
 * Wraps another IGameBalanceAdder so that every amount added through it is first multiplied by the
 * prestige factor.
 */
using UnityEngine;

public class PrestigeGameAmountMultiplicator : IGameBalanceAdder
{
    private readonly IGameBalanceAdder balanceAdderToWrap;
    private readonly IPrestigeLevel prestigeLevel;

    public PrestigeGameAmountMultiplicator(IPrestigeLevel prestigeLevel, IGameBalanceAdder balanceAdderToWrap)
    {
        this.prestigeLevel = prestigeLevel;
        this.balanceAdderToWrap = balanceAdderToWrap;
    }

    public GameBalance.GameEconomyAmount AddAmount(GameBalance.GameEconomyAmount amount)
    {
        var factorizedAmount = FactorizedAmount(amount);
        return balanceAdderToWrap.AddAmount(factorizedAmount);
    }

    public GameBalance.GameEconomyAmount FactorizedAmount(GameBalance.GameEconomyAmount amount)
    {
        // The factor is level + 1.2^(2 × level): 1 at level 0 and 2.44 at level 1, so 100 parts
        // add 244.
        float prestigeFactored = PrestigeMultiplicator.Factor(prestigeLevel.CurrentPrestigeLevel);
        // Only Parts is carried over; any other member of the amount stays at its default.
        return new GameBalance.GameEconomyAmount
        {
            Parts = (long) Mathf.Round(amount.Parts * prestigeFactored)
        };
    }
}
