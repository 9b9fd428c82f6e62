/*
 * Copies completed platform achievements into the encyclopedia: each completed achievement whose
 * id matches a mapped AchievementData id marks that entry as Seen. Start retries once a second
 * until the social user is authenticated, and the inspector button can run the unlocking directly.
 */
using DG.Tweening;
using PS.Social;
using Sirenix.OdinInspector;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SteamAchievementsToEncyclopedia : MonoBehaviour
{
    [SerializeField] private AchievementList achievementList;
    [SerializeField] private EncyclopediaPersistency persistency;
    void Start()
    {
        TryToDoUnlocking();
    }

    void TryToDoUnlocking()
    {
        if (Social.localUser != null && Social.localUser.authenticated)
            DoUnlocking();
        else
            DOVirtual.DelayedCall(1, TryToDoUnlocking);
    }

    [Button]
    public void DoUnlocking()
    {
        AchievementData[] achievementDatas = achievementList.Objects<AchievementData>();

        var callback = new System.Action<IAchievement[]>((achievements) =>
        {
            foreach (var achievement in achievements)
            {
                if (achievement != null && achievement.completed)
                {
                    // Ids are compared after mapping through SocialAccess, so a completed
                    // achievement with no mapped match changes nothing.
                    var data = achievementDatas.FirstOrDefault(t => SocialAccess.Instance.MapAchievement(t.AchievementId) == achievement.id);
                    if (data != null)
                        persistency.SetUnlockState(data, EncyclopediaUnlockState.Seen);
                }
            }
        });

        // Platforms that need the achievement definitions first receive the mapped ids before
        // loading.
        if (Social.Active is IAchievementDefinitionRequirer requirer)
            requirer.SetAchievements(achievementDatas.Select(a => SocialAccess.Instance.MapAchievement(a.AchievementId)).ToArray());
        Social.LoadAchievements(callback);
    }

}
