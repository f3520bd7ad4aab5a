// Stand-in for Unity Analytics (UnityEngine.Analytics): records and prints custom events and transactions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    /// <summary>Custom events and transactions; every call is kept in <see cref="CustomEvents"/> or <see cref="Transactions"/>.</summary>
    public static class Analytics
    {
        /// <summary>Every custom event sent, with its data.</summary>
        public static readonly List<(string Name, Dictionary<string, object> Data)> CustomEvents = new List<(string Name, Dictionary<string, object> Data)>();

        /// <summary>Every transaction reported.</summary>
        public static readonly List<(string ProductId, decimal Amount, string Currency, string Receipt, string Signature)> Transactions =
            new List<(string ProductId, decimal Amount, string Currency, string Receipt, string Signature)>();

        /// <summary>Sends a custom event with its data.</summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var copy = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            CustomEvents.Add((customEventName, copy));
            Console.WriteLine("[UnityAnalytics] CustomEvent " + customEventName + string.Concat(copy.Select(p => " " + p.Key + "=" + p.Value)));
        }

        /// <summary>Reports a purchase.</summary>
        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            Transactions.Add((productId, amount, currency, receiptPurchaseData, signature));
            Console.WriteLine("[UnityAnalytics] Transaction " + productId + " " + amount + " " + currency);
        }
    }
}
