/*
 * Steps a leaderboard view one day at a time through daily-mode boards. Whenever daily information
 * arrives or the parent panel opens, the viewed date resets to the daily start time, and the
 * previous and next buttons move it by a day. Every change updates button visibility, pins the
 * date display to that day and makes the leaderboard show that day's board.
 */
using I2.Loc;
using UnityEngine;
using RogueArchitect.Save;


public class DailyModeLeaderboardNavigation : MonoBehaviour
{
    /// <summary>
    /// Year, month and day of the earliest date the previous button can reach.
    /// </summary>
    private const int earliestYear = 2019;
    private const int earliestMonth = 6;
    private const int earliestDay = 21;

    [SerializeField]
    private GameObject nextButton;

    [SerializeField]
    private GameObject previousButton;

    private AbstractExpandablePanel parentPanel;
    private DailyModeController dailyController;
    private System.DateTime todaysDate;
    private System.DateTime currentDate;
    /// <summary>
    /// Built in Start from the constants above.
    /// </summary>
    private System.DateTime earliestDate;
    
    [SerializeField]
    private DailyModeDateDisplay dateDisplay;
    /// <summary>
    /// When set, both buttons stay hidden, but the date and board still load.
    /// </summary>
    [SerializeField]
    private bool disableNavigation;

    private LeaderboardUi leaderboard;

    private void Start()
    {
        leaderboard = GetComponentInParent<LeaderboardUi>();
        earliestDate = new System.DateTime(earliestYear, earliestMonth, earliestDay);

        this.parentPanel = GetComponentInParent<AbstractExpandablePanel>();
        this.parentPanel.OnOpenStateChanged += OnPanelStateChanged;
        this.dailyController = GameObjectSingleton<DailyModeController>.Instance;
        this.dailyController.DailyInformationReceived += RecievedDailyInformation;
        RecievedDailyInformation(dailyController.CurrentDailyModeInformation);
    }

    private void OnDestroy()
    {
        if (this.parentPanel != null)
        {
            this.parentPanel.OnOpenStateChanged -= OnPanelStateChanged;
        }
        
        if (dailyController != null)
        {
            dailyController.DailyInformationReceived -= RecievedDailyInformation;
        }
    }


    private void OnPanelStateChanged(bool open)
    {
        // Opening the panel always returns to today and drops any earlier navigation.
        if (open)
        {
            RecievedDailyInformation(dailyController.CurrentDailyModeInformation);
        }
    }

    private void RecievedDailyInformation(DailyModeInformation info)
    {
        // With no information yet, the dates are left unchanged.
        if (info == null)
        {
            return;
        }

        todaysDate = info.StartTime;
        this.currentDate = todaysDate;
        ReloadCurrentDate();
    }

    public void HandlePreviousButton()
    {
        currentDate = currentDate.AddDays(-1);
        ReloadCurrentDate();
    }

    public void HandleNextButton()
    {
        currentDate = currentDate.AddDays(+1);
        ReloadCurrentDate();
    }
    public void ReloadCurrentDate()
    {
        if (disableNavigation)
        {
            this.nextButton.SetActive(false);
            this.previousButton.SetActive(false);
        }
        else
        {
            var isValidForNext = true;
            var isValidForPrev = true;
            // Only a social platform that implements the validator can limit the range further;
            // otherwise both directions are allowed.
            if (PS.Social.SocialPlatformFactory.Instance is IValidatableDailyBoard validatableDailyPlatform)
            {
                isValidForNext = validatableDailyPlatform.IsValidDate(todaysDate, currentDate.AddDays(+1));
                isValidForPrev = validatableDailyPlatform.IsValidDate(todaysDate, currentDate.AddDays(-1));
            }

            // Next hides when the viewed date equals today, and previous hides when it equals the
            // earliest date, both by exact DateTime equality. For example, after three previous
            // presses and three next presses, currentDate equals today again and next hides.
            this.nextButton.SetActive(this.currentDate != todaysDate && isValidForNext);
            this.previousButton.SetActive(this.currentDate != this.earliestDate && isValidForPrev);
        }

        // Pinning the display stops it from following later daily information.
        this.dateDisplay.SetManualDate(currentDate);

        // The board for the viewed date is forced on the leaderboard UI before the UI refreshes
        // its score display.
        var board = LeaderboardManager.dailyLeaderboardFor(currentDate);
        leaderboard.SetForcedLeaderboard(board);
        leaderboard.displayScoreForCurrentSelection();
    }
}
