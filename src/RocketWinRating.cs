/*
 * Grants pointsForWin when a finished mission is a RocketMission, recorded as a stored flag that
 * Value and Count read.
 */
using UnityEngine;

[CreateAssetMenu]
public class RocketWinRating : AbstractRunRatingPoints
{
    private FinalWaveController finalWaveController;
    private RAGameManager gameManager;

    [SerializeField] private int pointsForWin;

    public override int Value
    {
        get
        {
            if (RunRatingStatsFactory.Instance.LoadStat("rocket_won") != 1)
            {
                return 0;
            }

            return pointsForWin;
        }
    }

    /// <summary>
    /// Count follows Value, so a pointsForWin of zero also reports a Count of 0.
    /// </summary>
    public override int Count => Value == 0 ? 0 : 1;


    public override void StartTracking()
    {
        gameManager = RAGameManager.FindInstance();

        if (gameManager != null) gameManager.MissionFinished += OnMissionFinished;

        finalWaveController = FindObjectOfType<FinalWaveController>();
    }

    private void OnMissionFinished()
    {
        // Any other mission type leaves the flag unchanged.
        if (gameManager.MissionManager.SelectedMission is RocketMission)
        {
            RunRatingStatsFactory.Instance.SaveStat("rocket_won", 1);
        }
    }

    public override void StopTracking()
    {
        if (gameManager != null) gameManager.MissionFinished -= OnMissionFinished;
    }
}
