// Stand-in for Google Play Games: activation, and a leaderboard screen that prints the scores
// the Social stand-in recorded.
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        public static PlayGamesPlatform Activate()
        {
            Debug.Log("Play Games activated");
            return Instance;
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Social.PrintLeaderboard("Play Games", leaderboardId);
        }
    }
}
