// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): prints each design event.
using System;

namespace GameAnalyticsSDK
{
    /// <summary>Sends design events.</summary>
    public class GameAnalytics
    {
        /// <summary>Sends a design event (a colon-separated id).</summary>
        public static void NewDesignEvent(string eventName) => Console.WriteLine("[GameAnalytics] NewDesignEvent " + eventName);

        /// <summary>Sends a design event with a value.</summary>
        public static void NewDesignEvent(string eventName, float eventValue) =>
            Console.WriteLine("[GameAnalytics] NewDesignEvent " + eventName + " value=" + eventValue);
    }
}
