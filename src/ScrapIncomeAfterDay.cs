/*
 * Each passing day adds amount parts to the balance and queues the same amount in the
 * temp-to-permanent transition. Once the bus exits and the trigger fires, it shows the parts
 * emission at feedbackPivot.
 */
using UnityEngine;

public class ScrapIncomeAfterDay : AbstractDayRangeTriggeredRoom
{
    [SerializeField] private int amount;
    [SerializeField] private Transform feedbackPivot;

    public override int DaysNeededToPass
    {
        get { return 0; }
    }

    protected override void IncreaseDaysPassed()
    {
        GameBalance.Instance.PartsBalance.AddAmount(amount);
        GameObjectSingleton<GameBalanceTempToPermTransition>.Instance.QueuedParts += amount;
    }

    protected override void AfterBusExit()
    {
        CheckTrigger();
    }

    protected override void DoTrigger()
    {
        PartsWorldSpaceFeedback.Instance.ShowPointsEmission(feedbackPivot.position, amount, 0f);
    }
}
