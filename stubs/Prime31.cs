/*
 * Stand-in for Prime31's PlayGameServices plug-in, a sign-in service that is not rebuilt here.
 * It keeps the best score submitted to each leaderboard and the unlocked achievements in memory
 * and prints each call; showLeaderboard prints the best score of that board.
 */
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class PlayGameServices
    {
        static Dictionary<string, long> _bestScores = new Dictionary<string, long>();
        static HashSet<string> _achievements = new HashSet<string>();

        public static void showLeaderboard(string leaderboardId) {
            long best;
            Console.WriteLine(_bestScores.TryGetValue(leaderboardId, out best) ?
                string.Format("[leaderboard] {0} best {1}", leaderboardId, best) :
                string.Format("[leaderboard] {0} no scores", leaderboardId));
        }

        public static void unlockAchievement(string achievementId, bool showsCompletionNotification) {
            _achievements.Add(achievementId);
            Console.WriteLine("[achievement] " + achievementId);
        }

        public static void submitScore(string leaderboardId, long score, string scoreTag) {
            long best;
            if (!_bestScores.TryGetValue(leaderboardId, out best) || score > best) _bestScores[leaderboardId] = score;
            Console.WriteLine(string.Format("[score] {0} {1}", leaderboardId, score));
        }
    }
}
