// Unity engine stand-in: the UnityEngine.SocialPlatforms interfaces, enums and the static Social entry point (plain stand-in).
using System;

namespace UnityEngine.SocialPlatforms
{
    public enum UserState
    {
        Online = 0,
        OnlineAndAway = 1,
        OnlineAndBusy = 2,
        Offline = 3,
        Playing = 4
    }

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

        bool isFriend { get; }

        UserState state { get; }

        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);

        void Authenticate(Action<bool, string> callback);

        void LoadFriends(Action<bool> callback);

        IUserProfile[] friends { get; }

        bool authenticated { get; }

        bool underage { get; }
    }

    public interface IAchievement
    {
        void ReportProgress(Action<bool> callback);

        string id { get; set; }

        double percentCompleted { get; set; }

        bool completed { get; }

        bool hidden { get; }

        DateTime lastReportedDate { get; }
    }

    public interface IScore
    {
        void ReportScore(Action<bool> callback);

        string leaderboardID { get; set; }

        long value { get; set; }

        DateTime date { get; }

        string formattedValue { get; }

        string userID { get; }

        int rank { get; }
    }

    public interface ILeaderboard
    {
        void SetUserFilter(string[] userIDs);

        void LoadScores(Action<bool> callback);

        bool loading { get; }

        string id { get; set; }

        UserScope userScope { get; set; }

        Range range { get; set; }

        TimeScope timeScope { get; set; }

        IScore localUserScore { get; }

        uint maxRange { get; }

        IScore[] scores { get; }

        string title { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);

        void ReportProgress(string achievementID, double progress, Action<bool> callback);

        void LoadAchievements(Action<IAchievement[]> callback);

        void ReportScore(long score, string board, Action<bool> callback);

        void LoadScores(string leaderboardID, Action<IScore[]> callback);

        void Authenticate(ILocalUser user, Action<bool> callback);

        void Authenticate(ILocalUser user, Action<bool, string> callback);

        void LoadFriends(ILocalUser user, Action<bool> callback);

        void LoadScores(ILeaderboard board, Action<bool> callback);

        bool GetLoading(ILeaderboard board);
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

        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            Active.LoadUsers(userIDs, callback);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Active.LoadAchievements(callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            Active.LoadScores(leaderboardID, callback);
        }
    }
}
