/*
 * Sends game results from RAGameManager's BeginGameFinished event to WinsTracker. A win adds to
 * the counts and a loss ends the streak. Games in daily mode or during the tutorial are ignored.
 */
using UnityEngine;

public class WinsTrackerNotifier : MonoBehaviour
{
    private RAGameManager gameManager;
    private WinsTracker winsTracker;

    private void Start() {
        winsTracker = WinsTracker.Instance;
        gameManager = RAGameManager.FindInstance();
        gameManager.BeginGameFinished += GameFinished;
    }

    private void OnDestroy() {
        // The Unity null check also skips a manager that was already destroyed.
        if(gameManager != null) {
            gameManager.BeginGameFinished -= GameFinished;
        }
    }

    private void GameFinished(bool win) {
        if (DailyModeController.Instance.Active) { return; }
        if(TutorialManager.Instance.Active) {
            return;
        }

        if (win) {
            winsTracker.RegisterGameWin();
        } else {
            winsTracker.EndWinStreak();
        }         
    }
}
