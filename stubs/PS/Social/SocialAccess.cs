// PS.Social stand-in: the game-facing access to leaderboards and achievements, over SocialPlatformFactory.Instance (plain stand-in).
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Range = UnityEngine.SocialPlatforms.Range;

namespace PS.Social
{
    public partial class SocialAccess
    {
        private static SocialAccess instance;

        static SocialAccess()
        {
            EngineLoop.ResetHooks += () => instance = null;
        }

        public static SocialAccess Instance
        {
            get
            {
                return instance ?? (instance = new SocialAccess());
            }
        }

        public string LastShownLeaderboard { get; private set; }

        public string MapAchievement(string achievementId)
        {
            return achievementId;
        }

        public void UnlockAchievement(string achievementId)
        {
            SocialPlatformFactory.Instance.UnlockAchievement(MapAchievement(achievementId));
        }

        public void ShowAchievements()
        {
        }

        public void ShowLeaderboard(string leaderboardId)
        {
            LastShownLeaderboard = leaderboardId;
        }

        public void ReportScore(long score, string leaderboardId, Action<bool> callback)
        {
            SocialPlatformFactory.Instance.ReportScore(score, leaderboardId, callback);
        }

        public void LoadScores(string leaderboardId, UserScope userScope, TimeScope timeScope, Range range, Action<bool, ILeaderboard> callback)
        {
            SocialPlatformFactory.Instance.LoadScores(leaderboardId, userScope, timeScope, range, callback);
        }
    }
}
