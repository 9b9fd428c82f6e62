using TMPro;
using UnityEngine;
using PS.Social;

public class HighscoreButton : MonoBehaviour
{
    public void ShowLeaderboard()
    {
        // Opens the platform leaderboard with this fixed identifier.
        SocialAccess.Instance.ShowLeaderboard("games.zaltavik.deadlydays.lead");
    }
}
