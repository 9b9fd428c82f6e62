// Unity engine stand-in: the local social platform, keeping reported scores and achievement progress in memory with the local user signed in (plain stand-in).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine.SocialPlatforms
{
    public partial class Local : ISocialPlatform
    {
        private readonly LocalUser user = new LocalUser();
        private readonly Dictionary<string, List<Score>> boards = new Dictionary<string, List<Score>>();
        private readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
        private readonly Dictionary<string, UserProfile> users = new Dictionary<string, UserProfile>();

        public Local()
        {
            user.SetPlatform(this);
            user.SetUserName("Player");
            user.SetUserID("0");
            user.SetAuthenticated(true);
            users[user.id] = user;
        }

        public ILocalUser localUser => user;

        public void AddUser(string id, string userName)
        {
            var profile = new UserProfile(userName, id, false);
            users[id] = profile;
        }

        public IScore[] Scores(string board)
        {
            return Ranked(board).Cast<IScore>().ToArray();
        }

        public double Progress(string achievementID)
        {
            return achievements.TryGetValue(achievementID ?? "", out var a) ? a.percentCompleted : 0.0;
        }

        private List<Score> Ranked(string board)
        {
            if (!boards.TryGetValue(board ?? "", out var list))
            {
                return new List<Score>();
            }
            var ranked = list.OrderByDescending(s => s.value).ThenBy(s => s.date).ToList();
            for (int i = 0; i < ranked.Count; i++)
            {
                ranked[i].SetRank(i + 1);
            }
            return ranked;
        }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            var result = (userIDs ?? new string[0]).Select(id => users.TryGetValue(id ?? "", out var p) ? p : new UserProfile(id, id, false)).Cast<IUserProfile>().ToArray();
            callback?.Invoke(result);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (string.IsNullOrEmpty(achievementID))
            {
                callback?.Invoke(false);
                return;
            }
            if (!achievements.TryGetValue(achievementID, out var a))
            {
                a = new Achievement(achievementID, 0.0);
                achievements[achievementID] = a;
            }
            a.percentCompleted = Math.Max(a.percentCompleted, progress);
            a.SetLastReportedDate(DateTime.UtcNow);
            callback?.Invoke(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback?.Invoke(achievements.Values.Cast<IAchievement>().ToArray());
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (string.IsNullOrEmpty(board))
            {
                callback?.Invoke(false);
                return;
            }
            if (!boards.TryGetValue(board, out var list))
            {
                list = new List<Score>();
                boards[board] = list;
            }
            var existing = list.FirstOrDefault(s => s.userID == user.id);
            if (existing == null)
            {
                list.Add(new Score(board, score, user.id, DateTime.UtcNow, score.ToString(), 0));
            }
            else if (score > existing.value)
            {
                list.Remove(existing);
                list.Add(new Score(board, score, user.id, DateTime.UtcNow, score.ToString(), 0));
            }
            callback?.Invoke(true);
        }

        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            callback?.Invoke(Scores(leaderboardID));
        }

        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            (user as LocalUser)?.SetAuthenticated(true);
            callback?.Invoke(true);
        }

        public void Authenticate(ILocalUser user, Action<bool, string> callback)
        {
            (user as LocalUser)?.SetAuthenticated(true);
            callback?.Invoke(true, null);
        }

        public void LoadFriends(ILocalUser user, Action<bool> callback)
        {
            callback?.Invoke(true);
        }

        public void LoadScores(ILeaderboard board, Action<bool> callback)
        {
            if (board == null)
            {
                callback?.Invoke(false);
                return;
            }
            var ranked = Ranked(board.id);
            var filter = (board as Leaderboard)?.UserFilter;
            var visible = ranked.Where(s => filter == null || filter.Length == 0 || filter.Contains(s.userID)).ToList();
            if (board.userScope == UserScope.FriendsOnly)
            {
                var friends = new HashSet<string>(user.friends.Select(f => f.id)) { user.id };
                visible = visible.Where(s => friends.Contains(s.userID)).ToList();
            }
            var range = board.range;
            int from = Math.Max(1, range.from);
            int count = range.count > 0 ? range.count : visible.Count;
            var page = visible.Skip(from - 1).Take(count).Cast<IScore>().ToArray();
            if (board is Leaderboard lb)
            {
                lb.SetScores(page);
                lb.SetLocalUserScore(ranked.FirstOrDefault(s => s.userID == user.id));
                lb.SetMaxRange((uint)visible.Count);
            }
            callback?.Invoke(true);
        }

        public bool GetLoading(ILeaderboard board)
        {
            return false;
        }
    }
}
