// PS.Social stand-in: the social platform in use, which keeps reported scores (in a file under the data folder, as the platform's server keeps them across launches) and unlocked achievements, local user signed in (plain stand-in).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Range = UnityEngine.SocialPlatforms.Range;

namespace PS.Social
{
    public partial class SocialPlatformFactory
    {
        private static SocialPlatformFactory instance;

        private readonly Dictionary<string, SocialUserProfile> users = new Dictionary<string, SocialUserProfile>();
        private readonly Dictionary<string, Dictionary<string, SocialScore>> bestScores = new Dictionary<string, Dictionary<string, SocialScore>>();
        private readonly List<SocialScore> reportedScores = new List<SocialScore>();
        private readonly Dictionary<string, DateTime> unlockedAchievements = new Dictionary<string, DateTime>();

        static SocialPlatformFactory()
        {
            EngineLoop.ResetHooks += () => instance = null;
        }

        public SocialPlatformFactory()
        {
            localUser = new SocialLocalUser("local", "Player");
            users[localUser.id] = (SocialLocalUser)localUser;
            if (File.Exists(ScoresFile))
            {
                foreach (var fields in File.ReadAllLines(ScoresFile).Select(l => l.Split('\t')).Where(f => f.Length == 4))
                {
                    Enter(new SocialScore(fields[0], fields[1], long.Parse(fields[2], CultureInfo.InvariantCulture), DateTime.Parse(fields[3], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)));
                }
            }
        }

        private static string ScoresFile => Path.Combine(Application.persistentDataPath, "social_scores.tsv");

        public static SocialPlatformFactory Instance
        {
            get
            {
                return instance ?? (instance = new SocialPlatformFactory());
            }
            set
            {
                instance = value;
            }
        }

        public ILocalUser localUser { get; }

        public IReadOnlyList<IScore> ReportedScores => reportedScores;

        public void AddUser(string id, string userName)
        {
            users[id] = new SocialUserProfile(id, userName);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            ReportScoreFor(localUser.id, score, board);
            callback?.Invoke(true);
        }

        // Enters a score for any user, e.g. another player on the board.
        public void ReportScoreFor(string userId, long score, string board)
        {
            var entry = new SocialScore(board, userId, score, DateTime.UtcNow);
            Enter(entry);
            File.AppendAllText(ScoresFile, string.Join("\t", board, userId, score.ToString(CultureInfo.InvariantCulture), entry.date.ToString("o", CultureInfo.InvariantCulture)) + "\n");
        }

        private void Enter(SocialScore entry)
        {
            reportedScores.Add(entry);
            if (!bestScores.TryGetValue(entry.leaderboardID, out var perUser))
            {
                perUser = new Dictionary<string, SocialScore>();
                bestScores[entry.leaderboardID] = perUser;
            }
            if (!perUser.TryGetValue(entry.userID, out var best) || best.value < entry.value)
            {
                perUser[entry.userID] = entry;
            }
        }

        public void LoadScores(string board, UserScope userScope, TimeScope timeScope, Range range, Action<bool, ILeaderboard> callback)
        {
            var leaderboard = new SocialLeaderboard { id = board, userScope = userScope, timeScope = timeScope, range = range };
            Fill(leaderboard);
            callback?.Invoke(true, leaderboard);
        }

        internal void Fill(SocialLeaderboard leaderboard)
        {
            IEnumerable<SocialScore> entries = bestScores.TryGetValue(leaderboard.id ?? "", out var perUser) ? perUser.Values : Enumerable.Empty<SocialScore>();
            if (leaderboard.userScope == UserScope.FriendsOnly)
            {
                var friendIds = new HashSet<string>(localUser.friends.Select(f => f.id)) { localUser.id };
                entries = entries.Where(e => friendIds.Contains(e.userID));
            }
            DateTime now = DateTime.UtcNow;
            if (leaderboard.timeScope == TimeScope.Today)
            {
                entries = entries.Where(e => e.date >= now.Date);
            }
            else if (leaderboard.timeScope == TimeScope.Week)
            {
                entries = entries.Where(e => e.date >= now.AddDays(-7));
            }
            var ranked = entries.OrderByDescending(e => e.value).ThenBy(e => e.date)
                .Select((e, i) => new SocialScore(e.leaderboardID, e.userID, e.value, e.date) { rank = i + 1 })
                .ToArray();
            int from = Math.Max(1, leaderboard.range.from);
            int count = Math.Max(0, leaderboard.range.count);
            leaderboard.scores = ranked.Skip(from - 1).Take(count).Cast<IScore>().ToArray();
            leaderboard.localUserScore = ranked.FirstOrDefault(e => e.userID == localUser.id);
        }

        public void LoadUsers(string[] userIds, Action<IUserProfile[]> callback)
        {
            var found = userIds.Distinct().Where(id => id != null && users.ContainsKey(id)).Select(id => (IUserProfile)users[id]).ToArray();
            callback?.Invoke(found);
        }

        public void UnlockAchievement(string achievementId)
        {
            if (!unlockedAchievements.ContainsKey(achievementId))
            {
                unlockedAchievements[achievementId] = DateTime.UtcNow;
            }
            // The platform in use is the one Unity's social API reports from.
            UnityEngine.Social.ReportProgress(achievementId, 100.0, null);
        }

        public bool IsAchievementUnlocked(string achievementId)
        {
            return unlockedAchievements.ContainsKey(achievementId);
        }
    }
}
