// Stands in for the Google Play Games sign-in and game server: a local user, scores and achievements kept in a JSON file,
// the real-time room on loopback (RealTimeClient.cs, RealTimeRoom.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    internal class PlayGamesUser : IUserProfile
    {
        public PlayGamesUser(string name)
        {
            userName = name;
            id = name.Length == 0 ? "" : "player_" + name.ToLowerInvariant();
        }

        public string userName { get; private set; }

        public string id { get; private set; }
    }

    internal class PlayGamesScore : IScore
    {
        public long value { get; set; }
    }

    public class PlayGamesPlatform
    {
        /// <summary>What was reported: leaderboard or achievement id, then user name, then the best value.</summary>
        class Saved
        {
            public Dictionary<string, Dictionary<string, long>> scores = new Dictionary<string, Dictionary<string, long>>();
            public Dictionary<string, Dictionary<string, double>> achievements = new Dictionary<string, Dictionary<string, double>>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        static PlayGamesPlatform instance;

        readonly PluginLoop loop;
        PlayGamesUser user;
        internal InvitationReceivedDelegate invitationDelegate;

        PlayGamesPlatform()
        {
            loop = PluginLoop.Get();
            RealTime = new RealTimeClient(this);
        }

        /// <summary>The platform; a fresh one (signed out, no room) after the engine was reset.</summary>
        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null || !instance.loop)
                {
                    if (instance != null)
                        ((RealTimeClient)instance.RealTime).Disconnect(true);
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public static bool DebugLogEnabled { get; set; }

        /// <summary>
        /// The configuration is ignored in this stub, while the plugin builds its client from it.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        public static PlayGamesPlatform Activate()
        {
            // This only returns Instance, while the plugin's Activate also makes the platform
            // Social.Active.
            return Instance;
        }

        public IRealTimeMultiplayerClient RealTime { get; private set; }

        public IUserProfile localUser
        {
            get { return user ?? new PlayGamesUser(""); }
        }

        /// <summary>Signs in as the local user named by PLAYER_NAME (default "Player"), or fails when PLAYGAMES_SIGNIN is "fail"; the callback follows in a later frame.</summary>
        public void Authenticate(Action<bool> callback)
        {
            string name = Environment.GetEnvironmentVariable("PLAYER_NAME");
            PlayGamesUser signedIn = new PlayGamesUser(string.IsNullOrEmpty(name) ? "Player" : name);
            if (Environment.GetEnvironmentVariable("PLAYGAMES_SIGNIN") == "fail")
            {
                PluginLoop.Post(() => { Debug.Log("PlayGames: sign-in failed"); if (callback != null) callback(false); });
                return;
            }
            PluginLoop.Post(() =>
            {
                user = signedIn;
                Debug.Log("PlayGames: signed in as " + user.userName);
                ((RealTimeClient)RealTime).Connect();
                if (callback != null)
                    callback(true);
            });
        }

        public bool IsAuthenticated()
        {
            return user != null;
        }

        public void SignOut()
        {
            RealTime.LeaveRoom();
            ((RealTimeClient)RealTime).Disconnect(false);
            user = null;
            Debug.Log("PlayGames: signed out");
        }

        public void RegisterInvitationDelegate(InvitationReceivedDelegate invitationDelegate)
        {
            this.invitationDelegate = invitationDelegate;
        }

        /// <summary>Keeps the best score per leaderboard for the signed-in user.</summary>
        public void ReportScore(long score, string leaderboardId, Action<bool> callback)
        {
            bool ok = user != null;
            if (ok)
            {
                Saved saved = Load();
                Dictionary<string, long> board = Entry(saved.scores, leaderboardId);
                long best;
                // Here the larger score always wins, while a Play Games leaderboard can be set to
                // rank lower scores first.
                board[user.userName] = board.TryGetValue(user.userName, out best) ? Math.Max(best, score) : score;
                Save(saved);
                Debug.Log("PlayGames: score " + score + " reported to " + leaderboardId + " (best " + board[user.userName] + ")");
            }
            Reply(callback, ok);
        }

        /// <summary>Keeps the highest progress per achievement for the signed-in user.</summary>
        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            bool ok = user != null;
            if (ok)
            {
                Saved saved = Load();
                Dictionary<string, double> achievement = Entry(saved.achievements, achievementId);
                double best;
                // Progress is kept as given, while the plugin unlocks the achievement at 100 and
                // turns the percentage into steps for incremental achievements.
                achievement[user.userName] = achievement.TryGetValue(user.userName, out best) ? Math.Max(best, progress) : progress;
                Save(saved);
                Debug.Log("PlayGames: achievement " + achievementId + " at " + achievement[user.userName] + "%");
            }
            Reply(callback, ok);
        }

        /// <summary>Answers in a later frame with the signed-in user's kept score (no score, null, when none was posted).</summary>
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            // start, rowCount, collection and timeSpan are ignored here, and only the signed-in
            // user's own kept score comes back, not the rows the plugin would load.
            PlayGamesScore score = null;
            Dictionary<string, long> board;
            long value;
            if (user != null && Load().scores.TryGetValue(leaderboardId, out board) && board.TryGetValue(user.userName, out value))
                score = new PlayGamesScore { value = value };
            LeaderboardScoreData data = new LeaderboardScoreData(user != null ? ResponseStatus.Success : ResponseStatus.NotAuthorized, score);
            PluginLoop.Post(() => callback(data));
        }

        /// <summary>
        /// No leaderboard screen opens in this stub; each kept board is printed to the log instead,
        /// highest score first.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            Saved saved = Load();
            if (saved.scores.Count == 0)
                Debug.Log("PlayGames: leaderboards: no scores");
            foreach (string id in saved.scores.Keys)
                PrintBoard(saved, id);
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            PrintBoard(Load(), leaderboardId);
        }

        /// <summary>
        /// Achievements go to the log here, while the plugin opens its achievements screen.
        /// </summary>
        public void ShowAchievementsUI()
        {
            if (user == null)
            {
                Debug.Log("PlayGames: achievements: not signed in");
                return;
            }
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, Dictionary<string, double>> a in Load().achievements)
            {
                double progress;
                if (a.Value.TryGetValue(user.userName, out progress))
                    lines.Add(a.Key + " " + progress + "%");
            }
            Debug.Log("PlayGames: achievements of " + user.userName + ": " + (lines.Count > 0 ? string.Join(", ", lines) : "none"));
        }

        static void PrintBoard(Saved saved, string leaderboardId)
        {
            Dictionary<string, long> board;
            string rows = "no scores";
            if (saved.scores.TryGetValue(leaderboardId, out board) && board.Count > 0)
                rows = string.Join(", ", board.OrderByDescending(s => s.Value).Select((s, i) => (i + 1) + ". " + s.Key + " " + s.Value));
            Debug.Log("PlayGames: leaderboard " + leaderboardId + ": " + rows);
        }

        static void Reply(Action<bool> callback, bool ok)
        {
            if (callback != null)
                PluginLoop.Post(() => callback(ok));
        }

        static Dictionary<string, T> Entry<T>(Dictionary<string, Dictionary<string, T>> all, string id)
        {
            Dictionary<string, T> entry;
            if (!all.TryGetValue(id, out entry))
                all[id] = entry = new Dictionary<string, T>();
            return entry;
        }

        /// <summary>PLAYGAMES_FILE, or PlayGames.json beside the PlayerPrefs file (PLAYERPREFS_FILE) or the program.</summary>
        static string SavePath()
        {
            string path = Environment.GetEnvironmentVariable("PLAYGAMES_FILE");
            if (!string.IsNullOrEmpty(path))
                return path;
            string prefs = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
            string dir = string.IsNullOrEmpty(prefs) ? AppContext.BaseDirectory : Path.GetDirectoryName(Path.GetFullPath(prefs));
            return Path.Combine(dir, "PlayGames.json");
        }

        static Saved Load()
        {
            string path = SavePath();
            try
            {
                return File.Exists(path) ? JsonSerializer.Deserialize<Saved>(File.ReadAllText(path), options) ?? new Saved() : new Saved();
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayGames: cannot read " + path + ": " + e.Message);
                return new Saved();
            }
        }

        static void Save(Saved saved)
        {
            File.WriteAllText(SavePath(), JsonSerializer.Serialize(saved, options));
        }
    }
}
