/*
 * Forwards a UI call to open the social service's achievements screen.
 */
using PS.Social;
using UnityEngine;

public class AchievementButton : MonoBehaviour {
    public void ShowAchievements() {
        SocialAccess.Instance.ShowAchievements();
    }
}
