/*
 * Each time its parent panel opens, checks whether today's daily result already exists, using
 * either a local save flag or a leaderboard score depending on
 * DailyModeInformation.VerificationMethod. If a result exists, the button stays usable but shows
 * the warning text, and the controller's score submission is turned off. If the lookup fails, the
 * button is greyed out and the check is retried after a delay. Closing the panel kills the pending
 * retry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DG.Tweening;

using PS.Social;

using UnityEngine;
using Assets.Scripts.Daily;
using RogueArchitect.Save;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class DailyModeStartButton : MonoBehaviour
{
    [SerializeField]
    private GameObject existingScoreTextObject;

    private Button button;

    private CanvasGroup canvasGroup;

    private AbstractExpandablePanel parentPanel;
    private DailyModeController dailyModeController;
    private Tween recheckingTween;

    private void Start()
    {
        dailyModeController = GameObjectSingleton<DailyModeController>.Instance;

        button = GetComponent<Button>();
        canvasGroup = GetComponent<CanvasGroup>();

        parentPanel = GetComponentInParent<AbstractExpandablePanel>();
        parentPanel.OnOpenStateChanged += OnPanelStateChanged;
        OnPanelStateChanged(parentPanel.IsExpanded);
    }

    private void OnDestroy()
    {
        if (parentPanel != null)
        {
            parentPanel.OnOpenStateChanged -= OnPanelStateChanged;
        }
    }

    private void OnPanelStateChanged(bool open)
    {
        if (open)
        {
            if (DailyModeInformation.VerificationMethod == DailyVerificationMethod.LocalSaveCheck)
            {
                CheckForExistingPersistencyFlag();
            }
            else
            {
                CheckForExistingScore();
            }
        }
        else
        {
            recheckingTween?.Kill();
        }
    }

    private void CheckForExistingPersistencyFlag()
    {
        // Reset before every check so an earlier false does not carry over. Only a found result
        // sets it back to false.
        dailyModeController.ScoreSubmissionAllowed = true;

        Action doesExist = () =>
        {
            dailyModeController.ScoreSubmissionAllowed = false;
            ExistingScoreWarning();
        };

        Action doesNotExist = () =>
        {
            NoErrors();
        };

        Action errorWhileLoading = () =>
        {
            SetButtonActive(false);
            // Retries every half second, scaled by Time.timeScale. Each retry replaces
            // recheckingTween, so Kill on close stops the newest one.
            recheckingTween = DOVirtual.DelayedCall(0.5f, () =>
            {
                CheckForExistingPersistencyFlag();
            }, false);
        };

        DailyModePersistencyVerification.CheckForExistingPersistencyFlag(doesExist, doesNotExist, errorWhileLoading);
    }

    private void CheckForExistingScore()
    {
        dailyModeController.ScoreSubmissionAllowed = true;

        // Range(1, 1) asks only for the top global score. An empty list means nobody has a score,
        // and localUserScore shows whether this user has one.
        SocialAccess.Instance.LoadScores(LeaderboardManager.dailyLeaderboard, UserScope.Global, TimeScope.AllTime, new UnityEngine.SocialPlatforms.Range(1, 1), (bool success, ILeaderboard leaderboard) =>
        {
            if (leaderboard == null || leaderboard.scores == null)
            {
                SetButtonActive(false);
                recheckingTween = DOVirtual.DelayedCall(1f, CheckForExistingScore, false);
                return;
            }

            if (leaderboard.scores.Length == 0)
            {
                NoErrors();
                return;
            }

            // Make sure our user is loaded
            string id = leaderboard.localUserScore == null ? SocialPlatformFactory.Instance.localUser.id : leaderboard.localUserScore.userID;

            // The loaded profiles are not read. The decision runs only after they finish loading.
            string[] userIds = new List<string>(from e in leaderboard.scores where e != null select e.userID.ToString()) { id }.ToArray();
            SocialPlatformFactory.Instance.LoadUsers(userIds, (IUserProfile[] userProfiles) =>
            {
                // Decides using the leaderboard result captured from the outer callback.
                bool isScoreAlreadySet = leaderboard.localUserScore != null;
                if (isScoreAlreadySet) { dailyModeController.ScoreSubmissionAllowed = false; }

                if (isScoreAlreadySet)
                {
                    ExistingScoreWarning();
                }
                else
                {
                    NoErrors();
                }
            });
        });
    }

    private void ExistingScoreWarning()
    {
        SetButtonActive(true, true);
    }

    private void NoErrors()
    {
        SetButtonActive(true, false);
    }

    private void SetButtonActive(bool active, bool showWarning = false)
    {
        if (button != null)
        {
            button.interactable = active;
        }

        if (canvasGroup != null)
        {
            // At 0.05 the button is almost invisible, as well as not interactable.
            canvasGroup.alpha = (active) ? 1f : 0.05f;
        }

        if (existingScoreTextObject != null)
        {
            existingScoreTextObject.SetActive(showWarning);
        }
    }
}
