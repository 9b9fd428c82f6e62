/*
 * Adds one to a stored tick count at each night difficulty increase outside the tutorial, and
 * scores the count by rounded interval scaling.
 */
using UnityEngine;

[CreateAssetMenu]
public class NightSurvivalRating : AbstractRunRatingPoints
{
    [SerializeField] private int ratingInterval;

    [SerializeField] private float pointsPerInterval;

    private RAGameManager gm;

    private TutorialManager tutorial;

    /// <summary>
    /// 5 ticks with interval 4 and 3 points gives 1.25 * 3 = 3.75, rounded to 4.
    /// </summary>
    public override int Value => Mathf.RoundToInt((float)Count / ratingInterval * pointsPerInterval);

    public override int Count => RunRatingStatsFactory.Instance.LoadStat("SurvivedNightTicks");

    public override void StartTracking()
    {
        tutorial = GameObjectSingleton<TutorialManager>.Instance;
        gm = RAGameManager.FindInstance();
        if (gm != null)
            gm.NightDifficultyIncrease += OnTickSurvived;
    }

    private void OnTickSurvived()
    {
        // tutorial is fetched in StartTracking, so this handler needs that call first.
        if(!tutorial.Active)
            RunRatingStatsFactory.Instance.SaveStat("SurvivedNightTicks", Count + 1);
    }

    public override void StopTracking()
    {
        if (gm != null)
            gm.NightDifficultyIncrease -= OnTickSurvived;
    }
}
