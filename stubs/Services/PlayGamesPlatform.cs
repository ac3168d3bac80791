// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): a local
// service that signs the player in, keeps and prints reported scores and achievements (kept in a
// file of the data folder, so a later start on the same data has them).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    // The plugin's settings; the local service needs none.
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder RequireGooglePlus()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesAchievement : IAchievement
    {
        public string id { get; internal set; }

        public double percentCompleted { get; internal set; }

        public bool completed
        {
            get { return percentCompleted >= 100.0; }
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; internal set; }

        // Answers at once: signed in, unless the test switch PlayGamesPlatform.SignInSucceeds is off.
        public void Authenticate(Action<bool> callback)
        {
            authenticated = PlayGamesPlatform.SignInSucceeds;
            Console.WriteLine("[Play Games] sign-in " + (authenticated ? "succeeded" : "failed"));
            if (callback != null)
            {
                callback(authenticated);
            }
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        // Whether the player's sign-in succeeds (a test may turn it off; the test turns it back on).
        public static bool SignInSucceeds = true;

        public static bool DebugLogEnabled;

        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        private readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        private readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        private readonly List<string> progressOrder = new List<string>();

        private const string FileName = "PlayGames.txt";

        private static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

        static PlayGamesPlatform()
        {
            EngineHost.OnReset += () =>
            {
                instance = null;
                DebugLogEnabled = false;
            };
        }

        // What earlier starts on this data reported: one line each, "score" or "achievement", id, value.
        private PlayGamesPlatform()
        {
            if (!File.Exists(FilePath))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                if (parts[0] == "score")
                {
                    scores[parts[1]] = long.Parse(parts[2], CultureInfo.InvariantCulture);
                }
                else
                {
                    progressOrder.Add(parts[1]);
                    progress[parts[1]] = double.Parse(parts[2], CultureInfo.InvariantCulture);
                }
            }
        }

        private void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, long> pair in scores)
            {
                lines.Add("score\t" + pair.Key + "\t" + pair.Value.ToString(CultureInfo.InvariantCulture));
            }
            foreach (string id in progressOrder)
            {
                lines.Add("achievement\t" + id + "\t" + progress[id].ToString("R", CultureInfo.InvariantCulture));
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, lines);
        }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        // The best score reported to each leaderboard, and the progress reported to each achievement.
        public IReadOnlyDictionary<string, long> ReportedScores
        {
            get { return scores; }
        }

        public IReadOnlyDictionary<string, double> ReportedProgress
        {
            get { return progress; }
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        // The one platform stays, with its signed-in player and what was reported.
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null)
            {
                instance = new PlayGamesPlatform();
            }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>
        /// The callback runs before ReportScore returns, where the plugin calls back after the
        /// service answers; only a higher score replaces the stored one, yet a lower one still gets
        /// true.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok)
            {
                long best;
                if (!scores.TryGetValue(board, out best) || score > best)
                {
                    scores[board] = score;
                    Save();
                }
                Console.WriteLine("[Play Games] score " + score + " reported to leaderboard " + board);
            }
            else
            {
                Console.WriteLine("[Play Games] score " + score + " not reported to " + board + ": not signed in");
            }
            if (callback != null)
            {
                callback(ok);
            }
        }

        /// <summary>
        /// The stored value never goes down: after 80 a report of 50 keeps 80, and it is kept in
        /// the local file, where the plugin sends it to the Play Games service.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok)
            {
                double old;
                if (!this.progress.TryGetValue(achievementID, out old))
                {
                    progressOrder.Add(achievementID);
                }
                this.progress[achievementID] = Math.Max(old, progress);
                Save();
                Console.WriteLine("[Play Games] achievement " + achievementID + " progress " + progress + " reported");
            }
            else
            {
                Console.WriteLine("[Play Games] achievement " + achievementID + " not reported: not signed in");
            }
            if (callback != null)
            {
                callback(ok);
            }
        }

        // Answers with the achievements reported so far (none while signed out).
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            // The plugin answers with every achievement defined for the game; here one that was
            // never reported is absent from the array.
            List<IAchievement> loaded = new List<IAchievement>();
            if (user.authenticated)
            {
                foreach (string id in progressOrder)
                {
                    loaded.Add(new PlayGamesAchievement { id = id, percentCompleted = progress[id] });
                }
            }
            if (callback != null)
            {
                callback(loaded.ToArray());
            }
        }

        public void ShowLeaderboardUI()
        {
            // Prints only, where the plugin opens the Play Games leaderboard screen.
            Console.WriteLine("[Play Games] showing all leaderboards");
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Console.WriteLine("[Play Games] showing leaderboard " + leaderboardId);
        }
    }
}
