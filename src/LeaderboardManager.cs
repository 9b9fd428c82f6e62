/*
 * Reports scores to platform leaderboards during and after a run. Daily-mode wave starts and every
 * wave won submit cachedHighScore once a network connection is available, while game over caches
 * the run rater's final score and submits it with started and finished events and status flags.
 * SubmitHighscore picks the board: nothing in the tutorial, the dated daily board in daily mode,
 * the challenge path board for a chaos specialization, else the main board, with the best win
 * streak reported after non-daily submissions.
 */
using System;
using UnityEngine;
using Assets.Scripts.Daily;
using RogueArchitect.Save;
using PS.Social;

public class LeaderboardManager : MonoBehaviour
{
    private RAGameManager gameManager;

    [SerializeField]
    private RunRater runRater;
    private bool startedPlaying;
    public bool hasFailedFinalSubmission;
    public bool isSubmitting;

    public event Action<bool> FinishedSubmittingHighscore;
    public event Action StartedSubmittinHighscore;

    private int cachedHighScore;

    public static bool dailyLeaderboardAvailable
    {
        get
        {
            return GameObjectSingleton<DailyModeController>.Instance.CurrentDailyModeInformation != null;
        }
    }
    /// <summary>
    /// Builds the daily board name from the started string of the current daily information.
    /// </summary>
    public static string dailyLeaderboard => dailyLeaderboardGen(GameObjectSingleton<DailyModeController>.Instance.CurrentDailyModeInformation?.started);

    private static string dailyLeaderboardGen(string dateString)
    {
        return $"games.zaltavik.deadlydays.daily:{dateString}";
    }

    public static string leaderboardId => $"games.zaltavik.deadlydays.leadReboot";
    public static string winStreakLeaderboard => $"games.zaltavik.deadlydays.winstreak";
    public static string challengePathLeaderboard => $"games.zaltavik.deadlydays.challengepath";

    /// <summary>
    /// Builds the board name for any date through the same full date string format used by daily
    /// information.
    /// </summary>
    public static string dailyLeaderboardFor(DateTime date)
    {
        return dailyLeaderboardGen(DailyModeInformation.GenerateFullDateString(date));
    }

    void Start()
    {
        gameManager = RAGameManager.FindInstance();
        if (gameManager != null)
        {
            gameManager.GameFinished += OnGameOver;
            gameManager.WaveWon += OnWaveWon;
            gameManager.WaveStarted += OnWaveStarted;
        }
        SocialPlatformFactory platformFactory = SocialPlatformFactory.Instance;
    }

    private void OnWaveStarted(int wave)
    {
        if (GameObjectSingleton<DailyModeController>.Instance.Active)
        {
            // Do set daily mode as played if using local file check
            if (DailyModeInformation.VerificationMethod == DailyVerificationMethod.LocalSaveCheck && !startedPlaying)
            {
                // The startedPlaying check limits this to the first wave start of the run.
                DailyModePersistencyVerification.SetTodayAsPlayed();
            }
            GameObjectSingleton<NetworkChecker>.Instance.DoWithNetworkConnection(() => SubmitHighscore());
        }
        startedPlaying = true;
    }

    private void OnWaveWon(int wave)
    {
        GameObjectSingleton<NetworkChecker>.Instance.DoWithNetworkConnection(() => SubmitHighscore());
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.WaveStarted -= OnWaveStarted;
            gameManager.WaveWon -= OnWaveWon;
            gameManager.GameFinished -= OnGameOver;
        }
    }

    private void OnGameOver(bool win)
    {
        // Cached before submitting, since SubmitHighscore reads only cachedHighScore; wave
        // submissions before game over send whatever was cached so far.
        cachedHighScore = runRater.FinalScore;
        SubmitFinalScore();
    }

    public void SubmitFinalScore()
    {
        isSubmitting = true;
        StartedSubmittinHighscore?.Invoke();
        SubmitHighscore(success =>
        {
            FinishedSubmittingHighscore?.Invoke(success);
            // A failed final submission is kept in hasFailedFinalSubmission so SubmitFinalScore
            // can be called again.
            hasFailedFinalSubmission = !success;
            isSubmitting = false;
        });
    }

    public void SubmitHighscore(System.Action<bool> callback = null)
    {
        int highScore = cachedHighScore;
        DailyModeController dailyModeController = GameObjectSingleton<DailyModeController>.Instance;
        if (GameObjectSingleton<TutorialManager>.Instance.Active)
        {
            // Tutorial runs report success without submitting anything.
            callback?.Invoke(true);
            return;
        }
        bool isChallengeMode = GameObjectSingleton<RunSpecializationSelection>.Instance.CurrentRunSpecialization is ChaosRunSpecialization;
        if (GameObjectSingleton<DailyModeController>.Instance.Active)
        {
            if (dailyModeController.CurrentDailyModeInformation == null)
            {
                callback?.Invoke(true);
                return;
            }
            bool deadlineMet = DateTime.UtcNow <= dailyModeController.CurrentDailyModeInformation.CompletionDeadline;
            // Daily scores are sent only while submission is allowed and the UTC time is at or
            // before the completion deadline; otherwise the callback still gets success.
            if (dailyModeController.ScoreSubmissionAllowed & deadlineMet)
            {
                // Clamped to at least 1, so a cached score of 0 is reported as 1.
                SocialAccess.Instance.ReportScore(Mathf.Max(highScore, 1), dailyLeaderboard, callback);
            }
            else
            {
                callback?.Invoke(true);
            }
            return;
        }
        // Wraps the caller's callback so that, after it runs, a positive best win streak is
        // reported with no callback of its own, whether or not the score report succeeded.
        Action<bool> normalSuccessCallback = (bool success) =>
        {
            callback?.Invoke(success);
            int winStreakScore = GameObjectSingleton<WinsTracker>.Instance.HighestWonGamesStreak;
            if (winStreakScore > 0)
            {
                SocialAccess.Instance.ReportScore(winStreakScore, winStreakLeaderboard, null);
            }
        };
        if (isChallengeMode)
        {
            SocialAccess.Instance.ReportScore(highScore, challengePathLeaderboard, normalSuccessCallback);
            return;
        }
        SocialAccess.Instance.ReportScore(highScore, leaderboardId, normalSuccessCallback);
    }
}
