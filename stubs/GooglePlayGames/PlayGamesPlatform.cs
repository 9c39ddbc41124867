// Stand-in for the Google Play games services plug-in: sign-in that always succeeds, achievements
// kept in memory, and a leaderboard kept in leaderboard.txt in a host-set folder, one line a score:
// board;user;score;tag. Only the best score per user and board is kept. No network.
using System;
using System.Collections.Generic;
using System.IO;

namespace GooglePlayGames {
    public class LeaderboardScore {
        public int rank;
        public string userName;
        public long value;
        public string tag;
    }

    public static class PlayGamesPlatform {
        /// <summary>Host: the folder of leaderboard.txt, and the local user's name.</summary>
        public static string sFolder = "data";
        public static string sUserName = "Player";
        public static readonly HashSet<string> unlocked = new HashSet<string>();
        static bool bSignedIn;

        static string sFile { get { return Path.Combine(sFolder, "leaderboard.txt"); } }

        public static bool IsAuthenticated() { return bSignedIn; }
        public static void SignIn() { bSignedIn = true; }
        public static void SignOut() { bSignedIn = false; }

        public static bool UnlockAchievement(string id) {
            if (!bSignedIn) return false;
            unlocked.Add(id);
            return true;
        }

        public static bool ReportScore(long score, string board, string tag) {
            if (!bSignedIn) return false;
            List<string[]> rows = Read();
            string[] mine = rows.Find(r => r[0] == board && r[1] == sUserName);
            if (mine != null && long.Parse(mine[2]) >= score) return true;
            rows.Remove(mine);
            rows.Add(new string[] { board, sUserName, "" + score, tag });
            Directory.CreateDirectory(sFolder);
            List<string> lines = rows.ConvertAll(r => string.Join(";", r));
            File.WriteAllLines(sFile, lines);
            return true;
        }

        /// <summary>The best scores of a board, best first, ranked from 1.</summary>
        public static List<LeaderboardScore> LoadScores(string board, int count) {
            List<LeaderboardScore> scores = new List<LeaderboardScore>();
            foreach (string[] r in Read()) {
                if (r[0] != board) continue;
                scores.Add(new LeaderboardScore { userName = r[1], value = long.Parse(r[2]), tag = r.Length > 3 ? r[3] : "" });
            }
            scores.Sort((a, b) => b.value.CompareTo(a.value));
            if (scores.Count > count) scores.RemoveRange(count, scores.Count - count);
            for (int i = 0; i < scores.Count; i++) scores[i].rank = i + 1;
            return scores;
        }

        static List<string[]> Read() {
            List<string[]> rows = new List<string[]>();
            if (!File.Exists(sFile)) return rows;
            foreach (string line in File.ReadAllLines(sFile)) {
                string[] r = line.Split(';');
                if (r.Length >= 3) rows.Add(r);
            }
            return rows;
        }
    }
}
