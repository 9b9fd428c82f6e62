// PS.Social stand-in: one score on a leaderboard of the in-memory social platform (plain stand-in).
using System;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace PS.Social
{
    public partial class SocialScore : IScore
    {
        public SocialScore(string leaderboardID, string userID, long value, DateTime date)
        {
            this.leaderboardID = leaderboardID;
            this.userID = userID;
            this.value = value;
            this.date = date;
        }

        public string leaderboardID { get; set; }

        public long value { get; set; }

        public DateTime date { get; set; }

        public string formattedValue => value.ToString(CultureInfo.InvariantCulture);

        public string userID { get; set; }

        public int rank { get; set; }
    }
}
