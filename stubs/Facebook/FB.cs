// Stand-in for the Facebook SDK's app events (Facebook.Unity.FB): prints each event with its parameters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    /// <summary>App events and purchases.</summary>
    public static class FB
    {
        /// <summary>Logs a purchase of the given amount.</summary>
        public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters) =>
            Print("fb_mobile_purchase", logPurchase, currency, parameters);

        /// <summary>Logs an app event, with a value to sum if given.</summary>
        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters) =>
            Print(logEvent, valueToSum, null, parameters);

        private static void Print(string name, float? value, string currency, Dictionary<string, object> parameters) =>
            Console.WriteLine("[Facebook] " + name + (value.HasValue ? " value=" + value.Value : "") + (currency != null ? " " + currency : "")
                + (parameters == null ? "" : string.Concat(parameters.Select(p => " " + p.Key + "=" + p.Value))));
    }
}
