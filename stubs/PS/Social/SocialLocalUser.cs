// PS.Social stand-in: the local player, signed in from the start (plain stand-in).
using System;
using UnityEngine.SocialPlatforms;

namespace PS.Social
{
    public partial class SocialLocalUser : SocialUserProfile, ILocalUser
    {
        public SocialLocalUser(string id, string userName) : base(id, userName)
        {
        }

        public bool authenticated { get; set; } = true;

        public bool underage { get; set; }

        public IUserProfile[] friends { get; set; } = new IUserProfile[0];

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback?.Invoke(true);
        }

        public void Authenticate(Action<bool, string> callback)
        {
            authenticated = true;
            callback?.Invoke(true, null);
        }

        public void LoadFriends(Action<bool> callback)
        {
            callback?.Invoke(true);
        }
    }
}
