/*
 * Records at each won wave whether it was the final one. The flag is stored under a key that
 * NegativeModifierRunRating, and SurvivedDaysRatingPoints through Count, also depend on. Value
 * grants pointsForWin when the flag is set.
 */
using UnityEngine;

[CreateAssetMenu(
	fileName = "WinRatingPoints",
	menuName = "ScriptableObjects/RunRating/WinRatingPoints",
	order = 0
)]
public class WinRatingPoints : AbstractRunRatingPoints
{
    #region Fields

    FinalWaveController finalWaveController;
    RAGameManager gameManager;

    [SerializeField]
    private int pointsForWin;

    #endregion

    public override int Value
    {
        get
        {
            if (RunRatingStatsFactory.Instance.LoadStat("wave_won") != 1)
            {
                return 0;
            }

            return pointsForWin;
        }
    }

    public override int Count => Value == 0 ? 0 : 1;

    public override void StartTracking()
    {
        gameManager = RAGameManager.FindInstance();
        if (gameManager != null)
            gameManager.WaveWonBegin += OnWaveWonBegin;
        // Looked up at start, and the handler needs it to have been found.
        finalWaveController = FindObjectOfType<FinalWaveController>();

    }

    private void OnWaveWonBegin(int i)
    {
        // Each won wave overwrites the flag, so a non-final win writes 0.
        RunRatingStatsFactory.Instance.SaveStat("wave_won", finalWaveController.IsFinaLWaveWon() ? 1 : 0);
    }

    public override void StopTracking()
    {
        if (gameManager != null)
            gameManager.WaveWonBegin -= OnWaveWonBegin;
    }
}
