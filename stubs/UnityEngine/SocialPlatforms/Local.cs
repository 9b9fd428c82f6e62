// Unity engine stand-in: the local social platform, keeping achievement progress in memory with the local user signed in (plain stand-in).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine.SocialPlatforms
{
    public partial class Local : ISocialPlatform
    {
        private readonly LocalUser user = new LocalUser();
        private readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

        public Local()
        {
            // The local user starts out signed in here, while in Unity the local platform's user
            // is authenticated only after Authenticate is called.
            user.SetAuthenticated(true);
        }

        public ILocalUser localUser => user;

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (string.IsNullOrEmpty(achievementID))
            {
                callback?.Invoke(false);
                return;
            }
            if (!achievements.TryGetValue(achievementID, out var a))
            {
                a = new Achievement(achievementID, 0.0);
                achievements[achievementID] = a;
            }
            a.percentCompleted = Math.Max(a.percentCompleted, progress);
            callback?.Invoke(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback?.Invoke(achievements.Values.Cast<IAchievement>().ToArray());
        }
    }
}
