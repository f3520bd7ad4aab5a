// Stand-in for the Facebook SDK's app events (Facebook.Unity.FB): records and prints each event with its parameters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    /// <summary>App events and purchases; every call is kept in <see cref="LoggedEvents"/>.</summary>
    public static class FB
    {
        /// <summary>Every event logged: its name ("fb_mobile_purchase" for LogPurchase), value, currency (purchases only) and parameters.</summary>
        public static readonly List<(string Name, float? Value, string Currency, Dictionary<string, object> Parameters)> LoggedEvents =
            new List<(string Name, float? Value, string Currency, Dictionary<string, object> Parameters)>();

        /// <summary>Logs a purchase of the given amount.</summary>
        public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters) =>
            Record("fb_mobile_purchase", logPurchase, currency, parameters);

        /// <summary>Logs an app event, with a value to sum if given.</summary>
        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters) =>
            Record(logEvent, valueToSum, null, parameters);

        private static void Record(string name, float? value, string currency, Dictionary<string, object> parameters)
        {
            var copy = parameters == null ? new Dictionary<string, object>() : new Dictionary<string, object>(parameters);
            LoggedEvents.Add((name, value, currency, copy));
            Console.WriteLine("[Facebook] " + name + (value.HasValue ? " value=" + value.Value : "") + (currency != null ? " " + currency : "")
                + string.Concat(copy.Select(p => " " + p.Key + "=" + p.Value)));
        }
    }
}
