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
        // The stat is pinned at 1, so Value never exceeds 1. The event fires only on the first
        // find.
        bool didWin = Count >= 1;

        RunRatingStatsFactory.Instance.SaveStat("FoundOneTool", 1);

        if (!didWin)
        {
            OnToolFound?.Invoke();
        }
    }


    public override void StartTracking()
    {
    }

    public override void StopTracking()
    {
    }
}
