// Stands in for the Unity engine's Social API over Game Center (sign-in and achievements), which
// can't be had here: sign-in always succeeds, and achievements are kept in memory for the process
// (Engine.Reset clears them and signs out).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        DateTime lastReportedDate { get; }
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly LocalUser user = new LocalUser();
        static readonly List<Achievement> achievements = new List<Achievement>();

        public static ILocalUser localUser { get { return user; } }

        /// Fails before sign-in; else stores the percentage and the date.
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            Achievement a = achievements.Find(x => x.id == achievementID);
            if (a == null)
            {
                achievements.Add(a = new Achievement { id = achievementID });
            }
            a.percentCompleted = progress;
            a.lastReportedDate = DateTime.Now;
            callback?.Invoke(true);
        }

        /// What was stored, in the order first reported.
        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback?.Invoke(achievements.ConvertAll(a => (IAchievement)a).ToArray());
        }

        public static void ShowAchievementsUI()
        {
            Console.WriteLine("Game Center: achievements");
        }

        internal static void ResetAchievements()
        {
            achievements.Clear();
        }

        internal static void Reset()
        {
            achievements.Clear();
            user.authenticated = false;
        }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback?.Invoke(true);
            }
        }

        class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed { get { return percentCompleted >= 100; } }
            public DateTime lastReportedDate { get; set; }
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        internal static bool showBanner;

        public static void ShowDefaultAchievementCompletionBanner(bool value)
        {
            showBanner = value;
        }

        /// Clears the achievements and answers true.
        public static void ResetAllAchievements(Action<bool> callback)
        {
            Social.ResetAchievements();
            callback?.Invoke(true);
        }
    }
}
