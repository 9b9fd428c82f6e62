/*
 * Counts chill events and sums their amounts in the run stats. Points are scored from the summed
 * amount, not from the number of events.
 */
using UnityEngine;

[CreateAssetMenu]
public class ChillRating : AbstractRunRatingPoints
{
    [SerializeField] private int ratingInterval;

    [SerializeField] private float pointsPerInterval;

    private RAGameManager gm;

    /// <summary>
    /// Float division lets partial intervals score: 5 hidden, interval 3 and 2 points gives 5/3*2 ≈
    /// 3.33, rounded to 3.
    /// </summary>
    public override int Value => Mathf.RoundToInt((float)hiddenCount / ratingInterval * pointsPerInterval);

    private int hiddenCount => RunRatingStatsFactory.Instance.LoadStat("HiddenChilled");

    public override int Count => RunRatingStatsFactory.Instance.LoadStat("Chilled");

    public override void StartTracking()
    {
    }

    public void Chill(int chillamount)
    {
        // Count rises by one per call, while the hidden total rises by chillamount.
        RunRatingStatsFactory.Instance.SaveStat("Chilled", Count + 1);
        RunRatingStatsFactory.Instance.SaveStat("HiddenChilled", hiddenCount + chillamount);
    }

    public override void StopTracking()
    {
    }
}
