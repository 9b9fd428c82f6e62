/*
 * Fills target with rows for up to the top 100 all-time scores of one leaderboard, in global or
 * friends scope as chosen by two toggles. The board id comes from boardType: Dynamic follows daily
 * mode and the chaos run specialization, and SetForcedLeaderboard can override it. A fetch first
 * shows a loading prefab and loads the scores. It then loads the profiles of those players plus
 * the local user, and only then replaces the target's children with an own-score row and one row
 * per score. LeaderboardManager's submission events show the loading prefab when a submission
 * starts and reload when it finishes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using PS.Social;
using DG.Tweening;

public class LeaderboardUi : MonoBehaviour
{

    [Header("Transitions")]
    [SerializeField] private PanelTweenSetting tweenSetting;
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private GameObject dailyDayObject;
    [SerializeField] private TextMeshProUGUI leaderboardTitleField;

    [Header("Interactivity")]
    [SerializeField] private Toggle friendsToggle;
    [SerializeField] private Toggle globalToggle;

    [Header("Prefabs")]
    [SerializeField] private HighscoreUIEntry entryPrefab;
    [SerializeField] private GameObject loadingPrefab;
    [SerializeField] private GameObject emptyPrefab;
    [SerializeField] private HighscoreUIEntry ownEntryPrefab;
    [SerializeField] private Transform target;

    [Header("Board Settings")]
    [SerializeField] private BoardType boardType;

    [SerializeField] private bool showScoresOnStart;


    public enum BoardType
    {
        Dynamic,
        AlwaysStandard,
        AlwaysDaily,
        WinStreak,
        Challengepath
    }

    private LeaderboardManager lbManager;

    private void OnEnable()
    {
        lbManager = FindObjectOfType<LeaderboardManager>();
        // Handlers are added on every enable and removed in OnDisable, so they are never added
        // twice.
        lbManager.FinishedSubmittingHighscore += SubmittedHighscore;
        lbManager.StartedSubmittinHighscore += StartedSubmittingHighscore;
    }

    private void OnDisable()
    {
        if (lbManager == null) return;
        lbManager.FinishedSubmittingHighscore -= SubmittedHighscore;
        lbManager.StartedSubmittinHighscore   -= StartedSubmittingHighscore;
    }

    /// <summary>
    /// Frame of the last fetch. A second request in the same frame is dropped, e.g. when both
    /// toggles fire onValueChanged for one switch.
    /// </summary>
    private int requestFrame = 0;
    /// <summary>
    /// An empty string means no override.
    /// </summary>
    private string forcedLeaderboard = "";

    private void RefreshHeading()
    {
        // Unity reports a destroyed component as equal to null, so calls on a destroyed instance
        // return early.
        if (this == null) return;
        bool isDailyBoard = boardType == BoardType.AlwaysDaily || (boardType == BoardType.Dynamic && GameObjectSingleton<DailyModeController>.Instance.Active);
        bool isChallengeBoard = boardType == BoardType.Challengepath || (boardType == BoardType.Dynamic && GameObjectSingleton<RunSpecializationSelection>.Instance.CurrentRunSpecialization is ChaosRunSpecialization);
        dailyDayObject.SetActive(isDailyBoard);
        // Title priority is win streak, then chaos, then daily, then the standard board.
        if (boardType == BoardType.WinStreak)
        {
            leaderboardTitleField.text = Loca.Get("interface/leaderboard_win_streaks").ToUpper();
        }
        else if (isChallengeBoard)
        {
            leaderboardTitleField.text = (Loca.Get("specialization/chaos")).ToUpper();
        }
        else if (isDailyBoard)
        {
            leaderboardTitleField.text = Loca.Get("interface/daily_mode_leaderboard").ToUpper();
        }
        else
        {
            leaderboardTitleField.text = Loca.Get("interface/leaderboard").ToUpper();
        }
    }

    private void Start()
    {
        RefreshHeading();
        friendsToggle.onValueChanged.AddListener(toggleChanged);
        globalToggle.onValueChanged.AddListener(toggleChanged);

        if (showScoresOnStart)
        {
            displayScoreForCurrentSelection();
        }
    }

    public void SetVisible(bool visible)
    {
        canvasGroup.DOKill();
        // Killing running tweens first lets the new fade start from the current alpha instead of
        // competing with an older fade.
        canvasGroup.DOFade(visible ? 1 : 0, visible ? tweenSetting.ExpandingDuration : tweenSetting.ShrinkingDuration).SetEase(visible ? tweenSetting.ExpandingEase : tweenSetting.ShrinkingEase);
        canvasGroup.blocksRaycasts = visible;
        canvasGroup.interactable = visible;

        if(visible)
        {
            // Showing the board resets the scope to global; if that changes the toggle, its
            // listener starts a fetch.
            globalToggle.isOn = true;
        }
    }

    private void toggleChanged(bool isOn)
    {
        displayScoreForCurrentSelection();
    }

    public void displayScoreForCurrentSelection()
    {
        if (requestFrame == Time.frameCount)
        {
            return;
        }
        requestFrame = Time.frameCount;
        // The time scope is always all time.
        FetchAndDisplayScores(currentUserScope(), TimeScope.AllTime);
    }

    private void StartedSubmittingHighscore()
    {
        ShowLoading();
    }

    private void SubmittedHighscore(bool success)
    {
        // Reloads whether or not the submission succeeded.
        displayScoreForCurrentSelection();
    }

    private UserScope currentUserScope()
    {
        if (globalToggle.isOn)
        {
            return UserScope.Global;
        }
        else
        {
            return UserScope.FriendsOnly;
        }
    }

    public void SetForcedLeaderboard(string _forced)
    {
        forcedLeaderboard = _forced;
    }

    private object lastAcceptableResultSemaphore = null;

    public void FetchAndDisplayScores(UserScope userScope, TimeScope timeScope)
    {
        ShowLoading();
        string lbToTargetId = LeaderboardManager.leaderboardId;
        bool isDailyBoard =
            boardType == BoardType.AlwaysDaily ||
            (boardType == BoardType.Dynamic && GameObjectSingleton<DailyModeController>.Instance.Active);
        bool isChallengeBoard =
            boardType == BoardType.Challengepath || (boardType == BoardType.Dynamic && GameObjectSingleton<RunSpecializationSelection>.Instance.CurrentRunSpecialization is ChaosRunSpecialization);
        // Board choice order here is win streak, then daily, then chaos, then the default id.
        if (boardType == BoardType.WinStreak)
        {
            lbToTargetId = LeaderboardManager.winStreakLeaderboard;
        }
        else if (isDailyBoard)
        {
            if (LeaderboardManager.dailyLeaderboardAvailable)
                lbToTargetId = LeaderboardManager.dailyLeaderboard;
            else
                return;
        }
        else if (isChallengeBoard)
        {
            lbToTargetId = LeaderboardManager.challengePathLeaderboard;
        }
        if (forcedLeaderboard != "")
        {
            // A forced id overrides every choice above.
            lbToTargetId = forcedLeaderboard;
        }
        // Each fetch gets a fresh token object. Both callbacks compare it with the latest one, so
        // replies to an older fetch are ignored.
        var mySemaphore = lastAcceptableResultSemaphore = new object();
        SocialAccess.Instance.LoadScores(lbToTargetId, userScope, TimeScope.AllTime, new Range(1, 100), (success, lb) =>
        {
            if (lastAcceptableResultSemaphore != mySemaphore) return;
            // Stops if the target was destroyed while the scores loaded.
            if (target == null || target.Equals(null)) return;

            var lTmp = lb;
            // Null scores leave the loading row in place.
            if (lTmp.scores == null) return;

            if (lTmp.scores.Length == 0)
            {
                clearTarget();
                if (emptyPrefab != null)
                    Instantiate(emptyPrefab, target);

                return;
            }

            // Uses the id from the local user's score entry if one came back, else the platform's
            // local user.
            var localUserId = lTmp.localUserScore == null ? SocialPlatformFactory.Instance.localUser.id : lTmp.localUserScore.userID;

            // Takes the ids of all non-null scores plus the local user, e.g. 3 scores give 4 ids.
            var wantedUserIds = new List<string>(from e in lTmp.scores where e != null select e.userID.ToString()){localUserId}.ToArray();

            SocialPlatformFactory.Instance.LoadUsers(wantedUserIds, (userProfiles) =>
            {
                if (lastAcceptableResultSemaphore != mySemaphore) return;
                if (target == null || target.Equals(null)) return;

                // Clearing waits for the profiles, so the loading row shows until both loads are
                // done.
                clearTarget();

                if (lTmp.localUserScore != null)
                    createHighscoreEntry(lTmp.localUserScore, ownEntryPrefab, userProfiles);

                foreach (var s in lTmp.scores)
                {
                    createHighscoreEntry(s, entryPrefab, userProfiles);
                }
            });
        });
    }

    public void ShowLoading()
    {
        RefreshHeading();
        clearTarget();
        if (loadingPrefab != null)
        {
            Instantiate(loadingPrefab, target);
        }
    }

    private void createHighscoreEntry(IScore score, HighscoreUIEntry overridePrefab, IUserProfile[] users)
    {
        var entry = Instantiate(overridePrefab == null ? entryPrefab : overridePrefab, target);

        // Used when no loaded profile has the score's user id.
        var matchingUserName = "unknown";
        var matchingUser = users.FirstOrDefault(u => u.id == score.userID);
        if (matchingUser != null)
        {
            matchingUserName = matchingUser.userName;
        }

		entry.Setup(score, matchingUserName);
    }

    private void clearTarget()
    {
        if (target == null) return;

        // Children are copied to an array before any are destroyed.
        foreach (var child in target.Cast<Transform>().ToArray())
        {
            if (child != null)
                Destroy(child.gameObject);
        }
    }
}
