// Unity engine stand-in: the plain classes behind the social interfaces (user, achievement), values kept in memory (plain stand-in).

namespace UnityEngine.SocialPlatforms.Impl
{
    public partial class UserProfile : IUserProfile
    {
        protected string m_UserName;
        protected string m_ID;

        public UserProfile()
        {
            m_UserName = "Uninitialized";
            m_ID = "0";
        }

        public string userName => m_UserName;

        public string id => m_ID;

        public override string ToString()
        {
            return $"{id} - {userName}";
        }
    }

    public partial class LocalUser : UserProfile, ILocalUser
    {
        private IUserProfile[] m_Friends = new IUserProfile[0];
        private bool m_Authenticated;

        public IUserProfile[] friends => m_Friends;

        public bool authenticated => m_Authenticated;

        public void SetAuthenticated(bool value)
        {
            m_Authenticated = value;
        }
    }

    public partial class Achievement : IAchievement
    {
        private bool m_Completed;
        private double percent;

        public Achievement(string id, double percentCompleted)
        {
            this.id = id;
            percent = percentCompleted;
            m_Completed = percentCompleted >= 100.0;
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

        public override string ToString()
        {
            return $"{id} - {percentCompleted} - {completed}";
        }
    }
}
