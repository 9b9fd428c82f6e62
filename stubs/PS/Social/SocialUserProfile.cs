// PS.Social stand-in: a user known to the in-memory social platform (plain stand-in).
using UnityEngine.SocialPlatforms;

namespace PS.Social
{
    public partial class SocialUserProfile : IUserProfile
    {
        public SocialUserProfile(string id, string userName)
        {
            this.id = id;
            this.userName = userName;
        }

        public string userName { get; set; }

        public string id { get; set; }
    }
}
