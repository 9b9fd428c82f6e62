/*
 * Counts a run as successful only when it is won with the rocket both ready and activated.
 */
using UnityEngine;
public class RocketVictoryAchievement : AbstractWinRunAchievement
{
    [SerializeField]
    private RocketManager rocketManager = null;
    protected override void Initialize()
    {
        
    }

    protected override void GameFinished(bool win)
    {
        base.GameFinished(win);
        if (win && rocketManager.IsReady && rocketManager.IsActivated)
        {
            SuccessfulRun();
        }
    }
}
