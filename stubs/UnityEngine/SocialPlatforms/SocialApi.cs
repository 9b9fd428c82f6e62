// Unity engine stand-in: the UnityEngine.SocialPlatforms interfaces, enums and the static Social entry point (plain stand-in).
using System;

namespace UnityEngine.SocialPlatforms
{
    public enum UserScope
    {
        Global = 0,
        FriendsOnly = 1
    }

    public enum TimeScope
    {
        Today = 0,
        Week = 1,
        AllTime = 2
    }

    public partial struct Range
    {
        public int from;
        public int count;

        public Range(int fromValue, int valueCount)
        {
            from = fromValue;
            count = valueCount;
        }
    }

    public interface IUserProfile
    {
        string userName { get; }

        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        IUserProfile[] friends { get; }

        bool authenticated { get; }
    }

    /// <summary>
    /// Unity's IAchievement also has percentCompleted, hidden, lastReportedDate and ReportProgress,
    /// and these are not declared here.
    /// </summary>
    public interface IAchievement
    {
        string id { get; set; }

        bool completed { get; }
    }

    public interface IScore
    {
        string leaderboardID { get; set; }

        long value { get; set; }

        string formattedValue { get; }

        string userID { get; }

        int rank { get; }
    }

    public interface ILeaderboard
    {
        IScore localUserScore { get; }

        IScore[] scores { get; }
    }

    /// <summary>
    /// Unity's ISocialPlatform also declares Authenticate, user, score and leaderboard calls and
    /// the UI calls, but this one has only these three.
    /// </summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportProgress(string achievementID, double progress, Action<bool> callback);

        void LoadAchievements(Action<IAchievement[]> callback);
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static partial class Social
    {
        private static ISocialPlatform active;

        static Social()
        {
            EngineLoop.ResetHooks += () => active = null;
        }

        public static ISocialPlatform Active
        {
            get
            {
                return active ?? (active = new Local());
            }
            set
            {
                active = value;
            }
        }

        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Active.LoadAchievements(callback);
        }
    }
}
