// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): records and prints each design event.
using System;
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    /// <summary>Sends design events; every event is kept in <see cref="DesignEvents"/>.</summary>
    public class GameAnalytics
    {
        /// <summary>Every design event sent: its id and its value, if any.</summary>
        public static readonly List<(string EventName, float? Value)> DesignEvents = new List<(string EventName, float? Value)>();

        /// <summary>Sends a design event (a colon-separated id).</summary>
        public static void NewDesignEvent(string eventName) => Record(eventName, null);

        /// <summary>Sends a design event with a value.</summary>
        public static void NewDesignEvent(string eventName, float eventValue) => Record(eventName, eventValue);

        private static void Record(string eventName, float? value)
        {
            DesignEvents.Add((eventName, value));
            Console.WriteLine("[GameAnalytics] NewDesignEvent " + eventName + (value.HasValue ? " value=" + value.Value : ""));
        }
    }
}
