/*
 * Scores the last won wave number as survived days. The days count only when the linked
 * WinRatingPoints reports a win.
 */
using UnityEngine;

[CreateAssetMenu(
     fileName = "SurvivedDaysRatingPoints",
     menuName = "ScriptableObjects/RunRating/SurvivedDaysRatingPoints",
     order = 6)]
public class SurvivedDaysRatingPoints : AbstractRunRatingPoints
{
    [SerializeField] private int pointsPerDay = 100;
    private RAGameManager gameManager;

    [SerializeField] private WinRatingPoints iswon;

    private int reachedDay
    {
        get => RunRatingStatsFactory.Instance.LoadStat("survived_days");
        set => RunRatingStatsFactory.Instance.SaveStat("survived_days", value);
    }

    public override int Value => pointsPerDay * Count;

    public override int Count
    {
        get
        {
            // Without a win Count is 0. Winning after wave 5 with 100 points per day gives 500,
            // and losing gives 0.
            if (iswon.Count < 1)
                return 0;
            return reachedDay;
        }
    }

    public override void StartTracking()
    {
        gameManager = RAGameManager.FindInstance();
        if (gameManager != null) gameManager.WaveWon += OnWaveWon;
    }

    /// <summary>
    /// Overwrites rather than adds, so the stat holds the most recent won wave.
    /// </summary>
    private void OnWaveWon(int i) => reachedDay = i;

    public override void StopTracking()
    {
        if (gameManager != null) gameManager.WaveWon -= OnWaveWon;
    }
}
