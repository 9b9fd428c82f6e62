using UnityEngine;

public class DailyScrapAchievement : AbstractGameplayAchievement
{
    [SerializeField]
    private int scrapNeeded = default;

    private GameBalance balance;
    private int currentScrap;

    protected override void Gameplaystarted()
    {
        Cleanup();
        balance = GameBalance.Instance;
        balance.TemporaryBalanceChanged += BalanceChanged;
    }

    protected override void Cleanup()
    {
        // Sometimes events are caught after the gameplay finished
        // (example is when the run is lost because of non wave reasons)
        // so its better to check here if the achievement has not been unlocked yet.
        CheckAchievement();

        if (balance != null)
        {
            balance.TemporaryBalanceChanged -= BalanceChanged;
        }

        currentScrap = 0;
    }

    private void BalanceChanged(GameBalance.GameEconomyAmount newBalance)
    {
        currentScrap = (int) balance.TemporaryBalance.Parts;
    }

    public override void CheckAchievement()
    {
        if (currentScrap >= scrapNeeded)
        {
            Unlocked = true;
        }
    }
}
