using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The game's analytics events. Each event is written to the log under the "[Analytics]" prefix.
    /// </summary>
    public static class Analytics
    {
        private const string LogPrefix = "[Analytics] ";

        /// <summary>
        /// Session lengths, in minutes, that are logged once a session reaches them.
        /// </summary>
        public static readonly List<long> SessionLengthsInMinutes = new List<long> { 1, 5, 10, 15, 30, 60 };

        /// <summary>
        /// Session lengths of the first session, in minutes, with the event logged on reaching each.
        /// </summary>
        public static readonly Dictionary<long, string> ConversionEventSession1SessionLength = new Dictionary<long, string>
        {
            { 5, "conversion_session1_5min" }, { 15, "conversion_session1_15min" }
        };

        public static readonly Dictionary<long, string> ConversionEventSession2SessionLength = new Dictionary<long, string>
        {
            { 5, "conversion_session2_5min" }, { 15, "conversion_session2_15min" }
        };

        public static void LogEvent(string eventName)
        {
            Debug.Log(LogPrefix + eventName);
        }

        public static void QuestRewardClaimed(string questIdentifier)
        {
            LogEvent("quest_reward_claimed_" + questIdentifier);
        }

        public static void ScreenView(string screenName)
        {
            LogEvent("screen_" + screenName);
        }

        public static void SessionLength(long minutes)
        {
            LogEvent("session_length_" + minutes);
        }

        /// <summary>
        /// Logs the event of every threshold above oldValue and at most newValue.
        /// </summary>
        public static void LogEventsWhenPassingThreshold(Dictionary<long, string> events, long oldValue, long newValue)
        {
            foreach (var pair in events)
            {
                if (pair.Key > oldValue && pair.Key <= newValue)
                    LogEvent(pair.Value);
            }
        }
    }
}
