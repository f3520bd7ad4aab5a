// Stand-in for Unity Analytics (UnityEngine.Analytics): prints custom events and transactions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    /// <summary>Custom events and transactions.</summary>
    public static class Analytics
    {
        /// <summary>Sends a custom event with its data.</summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            Console.WriteLine("[UnityAnalytics] CustomEvent " + customEventName
                + (eventData == null ? "" : string.Concat(eventData.Select(p => " " + p.Key + "=" + p.Value))));

        /// <summary>Reports a purchase.</summary>
        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature) =>
            Console.WriteLine("[UnityAnalytics] Transaction " + productId + " " + amount + " " + currency);
    }
}
