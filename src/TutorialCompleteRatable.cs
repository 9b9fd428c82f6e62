/*
 * Grants pointsForComplete once the tutorial is completed without skipping, recorded as a stored
 * flag.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "TutorialCompleteRatable",
    menuName = "ScriptableObjects/RunRating/TutorialCompleteRatable",
    order = 1
)]
public class TutorialCompleteRatable : AbstractRunRatingPoints
{
    [SerializeField] private int pointsForComplete;

    #region IRunRatingPoints implementation

    public override int Value
    {
        get
        {
            // Only a stored value of exactly 1 counts.
            return RunRatingStatsFactory.Instance.LoadStat("tutorial_complete") == 1
                ? pointsForComplete
                : 0;
        }
    }

    /// <summary>
    /// Count mirrors Value, so a pointsForComplete of 0 also reports a Count of 0.
    /// </summary>
    public override int Count => Value == 0 ? 0 : 1;

    private TutorialManager tutorialManager;

    public override void StartTracking()
    {
        tutorialManager = GameObjectSingleton<TutorialManager>.Instance;
        tutorialManager.OnTutorialComplete += OnTutorialComplete;
    }

    private void OnTutorialComplete(bool skipped)
    {
        // A skipped tutorial leaves the flag as it was, so it gives no points.
        if (!skipped)
        {
            RunRatingStatsFactory.Instance.SaveStat("tutorial_complete", 1);
        }
    }

    public override void StopTracking()
    {
        // Lets StopTracking run without a prior StartTracking.
        if (tutorialManager != null)
        {
            tutorialManager.OnTutorialComplete -= OnTutorialComplete;
        }
    }

    #endregion
}
