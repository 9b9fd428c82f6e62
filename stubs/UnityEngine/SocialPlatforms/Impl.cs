// Unity engine stand-in: the plain classes behind the social interfaces (user, score, leaderboard, achievement), values kept in memory (plain stand-in).
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
    public partial class UserProfile : IUserProfile
    {
        protected string m_UserName;
        protected string m_ID;
        protected bool m_IsFriend;
        protected UserState m_State;
        protected Texture2D m_Image;

        public UserProfile()
        {
            m_UserName = "Uninitialized";
            m_ID = "0";
            m_State = UserState.Offline;
        }

        public UserProfile(string name, string id, bool friend) : this(name, id, friend, UserState.Offline, null)
        {
        }

        public UserProfile(string name, string id, bool friend, UserState state, Texture2D image)
        {
            m_UserName = name;
            m_ID = id;
            m_IsFriend = friend;
            m_State = state;
            m_Image = image;
        }

        public string userName => m_UserName;

        public string id => m_ID;

        public bool isFriend => m_IsFriend;

        public UserState state => m_State;

        public Texture2D image => m_Image;

        public void SetUserName(string name)
        {
            m_UserName = name;
        }

        public void SetUserID(string id)
        {
            m_ID = id;
        }

        public override string ToString()
        {
            return $"{id} - {userName} - {isFriend} - {state}";
        }
    }

    public partial class LocalUser : UserProfile, ILocalUser
    {
        private ISocialPlatform platform;
        private IUserProfile[] m_Friends = new IUserProfile[0];
        private bool m_Authenticated;
        private bool m_Underage;

        internal void SetPlatform(ISocialPlatform value)
        {
            platform = value;
        }

        public void Authenticate(Action<bool> callback)
        {
            (platform ?? Social.Active).Authenticate(this, callback);
        }

        public void Authenticate(Action<bool, string> callback)
        {
            (platform ?? Social.Active).Authenticate(this, callback);
        }

        public void LoadFriends(Action<bool> callback)
        {
            (platform ?? Social.Active).LoadFriends(this, callback);
        }

        public IUserProfile[] friends => m_Friends;

        public bool authenticated => m_Authenticated;

        public bool underage => m_Underage;

        public void SetAuthenticated(bool value)
        {
            m_Authenticated = value;
        }
    }

    public partial class Achievement : IAchievement
    {
        private ISocialPlatform platform;
        private bool m_Completed;
        private bool m_Hidden;
        private DateTime m_LastReportedDate;
        private double percent;

        public Achievement()
        {
            id = "";
        }

        public Achievement(string id, double percentCompleted)
        {
            this.id = id;
            percent = percentCompleted;
            m_Completed = percentCompleted >= 100.0;
        }

        public Achievement(string id, double percent, bool completed, bool hidden, DateTime lastReportedDate)
        {
            this.id = id;
            this.percent = percent;
            m_Completed = completed;
            m_Hidden = hidden;
            m_LastReportedDate = lastReportedDate;
        }

        public void ReportProgress(Action<bool> callback)
        {
            (platform ?? Social.Active).ReportProgress(id, percentCompleted, callback);
        }

        public string id { get; set; }

        public double percentCompleted
        {
            get
            {
                return percent;
            }
            set
            {
                percent = value;
                m_Completed |= value >= 100.0;
            }
        }

        public bool completed => m_Completed;

        public bool hidden => m_Hidden;

        public DateTime lastReportedDate => m_LastReportedDate;

        public void SetHidden(bool value)
        {
            m_Hidden = value;
        }

        public void SetLastReportedDate(DateTime date)
        {
            m_LastReportedDate = date;
        }

        public override string ToString()
        {
            return $"{id} - {percentCompleted} - {completed} - {hidden} - {lastReportedDate}";
        }
    }

    public partial class Score : IScore
    {
        private DateTime m_Date;
        private string m_FormattedValue;
        private string m_UserID;
        private int m_Rank;

        public Score() : this("unknown", -1L)
        {
        }

        public Score(string leaderboardID, long value) : this(leaderboardID, value, "0", DateTime.Now, "", -1)
        {
        }

        public Score(string leaderboardID, long value, string userID, DateTime date, string formattedValue, int rank)
        {
            this.leaderboardID = leaderboardID;
            this.value = value;
            m_UserID = userID;
            m_Date = date;
            m_FormattedValue = formattedValue;
            m_Rank = rank;
        }

        public void ReportScore(Action<bool> callback)
        {
            Social.Active.ReportScore(value, leaderboardID, callback);
        }

        public string leaderboardID { get; set; }

        public long value { get; set; }

        public DateTime date => m_Date;

        public string formattedValue => m_FormattedValue;

        public string userID => m_UserID;

        public int rank => m_Rank;

        public void SetRank(int rank)
        {
            m_Rank = rank;
        }

        public override string ToString()
        {
            return $"Rank: '{m_Rank}' Value: '{value}' Category: '{leaderboardID}' PlayerID: '{m_UserID}' Date: '{m_Date}'";
        }
    }

    public partial class Leaderboard : ILeaderboard
    {
        private ISocialPlatform platform;
        private IScore m_LocalUserScore;
        private uint m_MaxRange;
        private IScore[] m_Scores = new IScore[0];
        private string m_Title = "";
        private string[] m_UserIDs = new string[0];

        public Leaderboard()
        {
            id = "Invalid";
            range = new Range(1, 10);
            userScope = UserScope.Global;
            timeScope = TimeScope.AllTime;
        }

        internal string[] UserFilter => m_UserIDs;

        public void SetUserFilter(string[] userIDs)
        {
            m_UserIDs = userIDs ?? new string[0];
        }

        public void LoadScores(Action<bool> callback)
        {
            (platform ?? Social.Active).LoadScores(this, callback);
        }

        public bool loading => false;

        public string id { get; set; }

        public UserScope userScope { get; set; }

        public Range range { get; set; }

        public TimeScope timeScope { get; set; }

        public IScore localUserScore => m_LocalUserScore;

        public uint maxRange => m_MaxRange;

        public IScore[] scores => m_Scores;

        public string title => m_Title;

        public void SetLocalUserScore(IScore score)
        {
            m_LocalUserScore = score;
        }

        public void SetMaxRange(uint maxRange)
        {
            m_MaxRange = maxRange;
        }

        public void SetScores(IScore[] scores)
        {
            m_Scores = scores ?? new IScore[0];
        }

        public override string ToString()
        {
            return $"ID: '{id}' Title: '{m_Title}' Loading: '{loading}' Range: [{range.from},{range.count}] MaxRange: '{m_MaxRange}' Scores: '{m_Scores.Length}' UserScope: '{userScope}' TimeScope: '{timeScope}' UserFilter: '{m_UserIDs.Length}'";
        }
    }
}
