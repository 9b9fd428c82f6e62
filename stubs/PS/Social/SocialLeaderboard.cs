// PS.Social stand-in: a leaderboard query answered from the in-memory social platform (plain stand-in).
using UnityEngine.SocialPlatforms;
using Range = UnityEngine.SocialPlatforms.Range;

namespace PS.Social
{
    public partial class SocialLeaderboard : ILeaderboard
    {
        public string id { get; set; }

        public UserScope userScope { get; set; } = UserScope.Global;

        public Range range { get; set; } = new Range(1, 10);

        public TimeScope timeScope { get; set; } = TimeScope.AllTime;

        public IScore localUserScore { get; set; }

        public IScore[] scores { get; set; } = new IScore[0];
    }
}
