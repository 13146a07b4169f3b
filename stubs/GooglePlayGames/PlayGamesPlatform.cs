// Stand-in for the Google Play Games plug-in (GooglePlayGames.PlayGamesPlatform): a plain sign-in
// service. Authenticate succeeds at once with the user name the host sets (Engine.signInUserName);
// achievement progress and steps are kept in memory; the screens only log.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesAchievement
    {
        public int CurrentSteps;
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; internal set; }
        public string userName { get; internal set; } = string.Empty;

        /// <summary>
        /// Sign-in always succeeds at once in this stub, while the real platform can fail and calls
        /// back after its sign-in flow.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            userName = Engine.signInUserName;
            callback(true);
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        /// <summary>Progress reported for each achievement, in percent.</summary>
        public readonly Dictionary<string, double> reportedProgress = new Dictionary<string, double>();
        readonly Dictionary<string, PlayGamesAchievement> achievements = new Dictionary<string, PlayGamesAchievement>();
        /// <summary>The screens asked for, as they are only logged.</summary>
        public readonly List<string> shownScreens = new List<string>();

        public static void Activate() => Social.Active = Instance;

        public ILocalUser localUser => user;

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            reportedProgress[achievementID] = progress;
            callback?.Invoke(user.authenticated);
        }

        public PlayGamesAchievement GetAchievement(string achievementID)
        {
            if (!achievements.TryGetValue(achievementID, out PlayGamesAchievement achievement))
            {
                achievements[achievementID] = achievement = new PlayGamesAchievement();
            }
            return achievement;
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            GetAchievement(achievementID).CurrentSteps += steps;
            callback?.Invoke(user.authenticated);
        }

        public void ShowAchievementsUI() => Show("achievements");
        public void ShowLeaderboardUI() => Show("leaderboards");
        public void ShowLeaderboardUI(string leaderboardId) => Show("leaderboard " + leaderboardId);

        /// <summary>
        /// No screen opens in this stub; the plug-in shows its native user interface.
        /// </summary>
        void Show(string screen)
        {
            shownScreens.Add(screen);
            Debug.Log("Play Games screen: " + screen);
        }

        internal static void Clear()
        {
            instance = null;
            Social.Clear();
        }
    }
}
