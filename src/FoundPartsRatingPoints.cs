/*
 * Adds the parts from the temporary balance to a stored total at each won wave, and scores whole
 * intervals of that total.
 */
using UnityEngine;

[CreateAssetMenu(
     fileName = "FoundPartsRatingPoints",
     menuName = "ScriptableObjects/RunRating/FoundPartsRatingPoints",
     order = 5)]
public class FoundPartsRatingPoints : AbstractRunRatingPoints
{
    [SerializeField] private int interval;
    [SerializeField] private int perIntervalPoints;

    private RAGameManager gameManager;

    public override int Value => Count * perIntervalPoints;

    /// <summary>
    /// Integer division: 23 parts with interval 5 gives Count 4 and Value 4 * perIntervalPoints.
    /// interval must be nonzero.
    /// </summary>
    public override int Count => foundParts / interval;

    private int foundParts => RunRatingStatsFactory.Instance.LoadStat("found_parts");

    public override void StartTracking()
    {
        gameManager = RAGameManager.FindInstance();
        if(gameManager != null)
            gameManager.WaveWonBegin += OnWaveWonBegin;
    }

    /// <summary>
    /// The float parts amount is truncated before it is added.
    /// </summary>
    private void OnWaveWonBegin(int waveNumber) =>
        RunRatingStatsFactory.Instance.SaveStat("found_parts", foundParts + (int)GameBalance.Instance.TemporaryBalance.Parts);

    public override void StopTracking()
    {
        if (gameManager != null)
            gameManager.WaveWonBegin -= OnWaveWonBegin;
    }
}
