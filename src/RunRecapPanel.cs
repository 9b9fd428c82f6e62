using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shown when the run ends: a row for each rated stat and multiplier with the final score, and a
/// recap card for each tracked day. New specialization levels are carried to the main menu, whose
/// unlocks panel shows what they unlocked.
/// </summary>
public class RunRecapPanel : MonoBehaviour
{
    [SerializeField] private RunRater runRater;
    [SerializeField] private DayTrackingPersistency dayTracking;
    [SerializeField] private RunSpecializationExperienceRewarder experienceRewarder;
    [SerializeField] private GameObject content;

    [Header("Rating")]
    [SerializeField] private RatingText ratingPrefab;
    [SerializeField] private Transform ratingContainer;
    [SerializeField] private RatingText finalScoreText;
    [SerializeField] private KillsToDashes killDashes;

    [Header("Days")]
    [SerializeField] private DaySummary daySummaryPrefab;
    [SerializeField] private Transform daySummaryContainer;

    private RAGameManager gameManager;

    private void Start()
    {
        content.SetActive(false);
        gameManager = RAGameManager.FindInstance();
        gameManager.GameFinished += OnGameFinished;
        experienceRewarder.OnExperienceRewarded += OnExperienceRewarded;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.GameFinished -= OnGameFinished;
        }
        if (experienceRewarder != null)
        {
            experienceRewarder.OnExperienceRewarded -= OnExperienceRewarded;
        }
    }

    /// <summary>
    /// Runs before the game manager clears the run, so the stats and days are still there.
    /// </summary>
    private void OnGameFinished(bool won)
    {
        content.SetActive(true);
        foreach (var ratable in runRater.OrderedRatables)
        {
            Instantiate(ratingPrefab, ratingContainer).SetRatable(ratable);
        }
        int points = runRater.PointsScore;
        foreach (var multiplier in runRater.OrderedRatingMulitpliers)
        {
            Instantiate(ratingPrefab, ratingContainer).SetMultiplier(multiplier, multiplier.Value(points));
        }
        finalScoreText.SetScore(runRater.FinalScore);
        // The kills the rating counts, as tally marks.
        killDashes.SetKills(runRater.OrderedRatables.OfType<KillRatingPoints>().Sum(r => r.Count));

        var cards = new List<DaySummary>();
        var days = dayTracking.RequestAllDays(gameManager.WaveInfo.WaveNumber);
        for (int day = 0; day < days.Count; day++)
        {
            foreach (var package in days[day])
            {
                var card = Instantiate(daySummaryPrefab, daySummaryContainer);
                card.Apply(day, package);
                cards.Add(card);
            }
        }
        LoadItems(cards, 0, Stopwatch.StartNew());
    }

    /// <summary>
    /// The cards fill their found items one after the other, sharing one frame budget.
    /// </summary>
    private void LoadItems(List<DaySummary> cards, int index, Stopwatch stopwatch)
    {
        if (index < cards.Count)
        {
            cards[index].LoadCachedItems(() => LoadItems(cards, index + 1, stopwatch), stopwatch);
        }
    }

    private void OnExperienceRewarded(int oldLevel, long oldExperience)
    {
        int level = GameObjectSingleton<RunSpecializationSelection>.Instance.CurrentRunSpecialization.CurrentLevel;
        if (level > oldLevel)
        {
            var show = new GameObject("Menu Unlock Show").AddComponent<MenuUnlockShow>();
            show.startingLevel = oldLevel;
            show.finishingLevel = level;
        }
    }
}
