// Stand-in for Unity's analytics service (a cloud service, not here), not the real one: it keeps
// each event it receives and the user id, so that a run can print or a test can read what was sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform
    }

    public static class Analytics
    {
        /// <summary>Stand-in only: each accepted event, with a copy of its parameters (null when none).</summary>
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> sentEvents =
            new List<KeyValuePair<string, Dictionary<string, object>>>();

        /// <summary>Stand-in only: the id last accepted.</summary>
        public static string userId { get; private set; }

        /// <summary>Stand-in only: what every call answers; Ok unless a test sets another result.</summary>
        public static AnalyticsResult result = AnalyticsResult.Ok;

        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            // As documented, an event carries at most 10 parameters.
            if (eventData != null && eventData.Count > 10) return AnalyticsResult.TooManyItems;
            if (result == AnalyticsResult.Ok)
                sentEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName,
                    eventData == null ? null : new Dictionary<string, object>(eventData)));
            return result;
        }

        public static AnalyticsResult SetUserId(string id)
        {
            if (result == AnalyticsResult.Ok) userId = id;
            return result;
        }

        internal static void Reset()
        {
            sentEvents.Clear();
            userId = null;
            result = AnalyticsResult.Ok;
        }
    }
}
