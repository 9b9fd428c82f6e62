// PS.Social stand-in: the local player, signed in from the start (plain stand-in).
using UnityEngine.SocialPlatforms;

namespace PS.Social
{
    public partial class SocialLocalUser : SocialUserProfile, ILocalUser
    {
        public SocialLocalUser(string id, string userName) : base(id, userName)
        {
        }

        public bool authenticated { get; set; } = true;

        public IUserProfile[] friends { get; set; } = new IUserProfile[0];
    }
}
