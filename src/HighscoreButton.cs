using TMPro;
using UnityEngine;
using PS.Social;

public class HighscoreButton : MonoBehaviour
{
    public void ShowLeaderboard()
    {
        // Opens the platform leaderboard the scores are reported to.
        SocialAccess.Instance.ShowLeaderboard(LeaderboardManager.leaderboardId);
    }
}
