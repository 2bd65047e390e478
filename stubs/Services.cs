// Stand-in for the services the scripts call (Google Play Games sign-in, Social achievements, Unity Analytics,
// Unity Ads); none is reached: each logs and records what it is asked, and sign-in always fails.
using System;
using System.Collections.Generic;
using UnityEngine.Advertisements;

namespace UnityEngine
{
    /// <summary>What the service stand-ins were asked, for a host or a test to read.</summary>
    public static class ServiceRecords
    {
        public static bool playGamesActivated;
        public static readonly List<string> achievements = new List<string>();
        public static readonly List<(string name, IDictionary<string, object> data)> analytics = new List<(string, IDictionary<string, object>)>();
        public static readonly List<string> adsShown = new List<string>();

        internal static void Reset()
        {
            playGamesActivated = false;
            achievements.Clear(); analytics.Clear(); adsShown.Clear();
            Advertisement.ready = true;
            Advertisement.result = ShowResult.Finished;
        }
    }

    public static class Social
    {
        class LocalUser : SocialPlatforms.ILocalUser
        {
            /// <summary>No sign-in here: always answers false.</summary>
            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Social: sign-in asked (stand-in: refused)");
                callback(false);
            }
        }

        public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            ServiceRecords.achievements.Add(achievementID);
            Debug.Log("Social: progress " + progress + " on " + achievementID + " (stand-in: not sent)");
            callback(false);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            ServiceRecords.analytics.Add((customEventName, eventData));
            Debug.Log("Analytics: " + customEventName + " " + string.Join(", ", eventData ?? new Dictionary<string, object>()));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>No ad is shown: Show records the placement and answers with the result the host set.</summary>
    public static class Advertisement
    {
        /// <summary>Host: whether an ad is ready (true unless set).</summary>
        public static bool ready = true;
        /// <summary>Host: what a shown ad answers (Finished unless set).</summary>
        public static ShowResult result = ShowResult.Finished;

        public static bool IsReady() => ready;
        public static bool IsReady(string placementId) => ready;
        public static void Show() => Show("video", null);
        public static void Show(string placementId, ShowOptions options)
        {
            ServiceRecords.adsShown.Add(placementId);
            Debug.Log("Advertisement: " + placementId + " shown (stand-in), " + result);
            options?.resultCallback?.Invoke(result);
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Activate()
        {
            UnityEngine.ServiceRecords.playGamesActivated = true;
            UnityEngine.Debug.Log("PlayGamesPlatform: activated (stand-in)");
            return new PlayGamesPlatform();
        }
    }
}
