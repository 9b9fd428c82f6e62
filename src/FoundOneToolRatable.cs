/*
 * Records whether a tool was found during the run. A static handler on the tool balance forwards
 * to whichever asset is tracking. That asset sets a one-time stat and raises OnToolFound on the
 * first find only. Value equals the stored count.
 */
using System;
using UnityEngine;

[CreateAssetMenu(
    fileName = "FoundOneToolRatable",
    menuName = "ScriptableObjects/RunRating/FoundOneToolRatable",
    order = 1
)]
public class FoundOneToolRatable : AbstractRunRatingPoints
{
    public override int Value => Count;

    public override int Count => RunRatingStatsFactory.Instance.LoadStat("FoundOneTool");

    public event Action OnToolFound;

    public void FoundTool()
    {
        // Read before saving, so the event fires only when the stat was not already set.
        bool didWin = Count >= 1;

        RunRatingStatsFactory.Instance.SaveStat("FoundOneTool", 1);

        if (!didWin)
        {
            OnToolFound?.Invoke();
        }
    }


    // The balance outlives the run's assets, so one handler serves the asset that tracks now.
    private static FoundOneToolRatable tracking;

    public override void StartTracking()
    {
        tracking = this;
        // Removing first keeps repeated StartTracking calls from subscribing the handler twice.
        GameBalance.Instance.ToolBalance.BalanceChanged -= OnToolBalanceChanged;
        GameBalance.Instance.ToolBalance.BalanceChanged += OnToolBalanceChanged;
    }

    private static void OnToolBalanceChanged(float amount)
    {
        if (amount >= 1 && tracking != null)
        {
            tracking.FoundTool();
        }
    }

    public override void StopTracking()
    {
        GameBalance.Instance.ToolBalance.BalanceChanged -= OnToolBalanceChanged;
        tracking = null;
    }
}
