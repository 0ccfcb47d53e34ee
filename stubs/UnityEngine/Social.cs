// Stand-in for the sign-in, achievement and leaderboard service (Social, Game Center): a local
// player signs in at once; reported progress and scores are kept in memory and printed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement { }

    public enum TimeScope { Today, Week, AllTime }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public static class GameCenterPlatform
    {
        /// <summary>
        /// Empty in this stub. On Game Center the flag decides whether completion banners show.
        /// </summary>
        public static void ShowDefaultAchievementCompletionBanner(bool value) { }

        public static void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope)
        {
            Social.PrintLeaderboard("Game Center", leaderboardID);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private sealed class Achievement : IAchievement { }

        private sealed class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("signed in: local player");
                callback(true);
            }
        }

        private static readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        private static readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
        private static readonly LocalUser user = new LocalUser();

        public static ILocalUser localUser { get { return user; } }

        /// <summary>Records the progress; a change prints one line.</summary>
        public static void ReportProgress(string achievementID, double progressValue, Action<bool> callback)
        {
            if (!progress.TryGetValue(achievementID, out double old) || old != progressValue)
                Debug.Log("achievement: " + achievementID + " " + progressValue + "%");
            progress[achievementID] = progressValue;
            callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!scores.ContainsKey(board)) scores[board] = new List<long>();
            scores[board].Add(score);
            Debug.Log("score reported: " + score + " to " + board);
            callback(true);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            // Each entry is an empty placeholder, one per achievement ever reported. Unity's
            // IAchievement carries an id, progress and completion.
            callback(progress.Select(p => (IAchievement)new Achievement()).ToArray());
        }

        /// <summary>Prints the board's recorded scores, best first; any platform's board UI shows this.</summary>
        public static void PrintLeaderboard(string platform, string board)
        {
            List<long> list = scores.TryGetValue(board, out List<long> found) ? found : new List<long>();
            Debug.Log(platform + " leaderboard " + board + ": " + (list.Count == 0 ? "no scores" : string.Join(", ", list.OrderByDescending(s => s))));
        }

        internal static void Reset()
        {
            progress.Clear();
            scores.Clear();
        }
    }
}
