// Stand-in for the billing service behind Unity IAP (the Google Play store): catalog, payment switch, receipts, call record.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// The store's side: products come from store-catalog.json beside the program (the store console's part),
    /// purchases are unpaid unless <see cref="PaymentsSucceed"/> is set, and every call is recorded in <see cref="Calls"/>.
    /// </summary>
    public static class StoreStandIn
    {
        /// <summary>One entry of the catalog file.</summary>
        public class CatalogEntry
        {
            /// <summary>The store id of the product.</summary>
            public string id { get; set; }
            /// <summary>The title shown by the store.</summary>
            public string title { get; set; }
            /// <summary>The price as the store shows it.</summary>
            public string priceString { get; set; }
            /// <summary>The ISO 4217 currency code.</summary>
            public string currency { get; set; }
            /// <summary>The price.</summary>
            public decimal price { get; set; }
        }

        private class OwnedPurchase
        {
            public string Receipt;
            public string TransactionId;
            public bool Pending;
        }

        private static readonly JsonSerializerOptions _receiptJson = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private static readonly Dictionary<string, OwnedPurchase> _owned = new Dictionary<string, OwnedPurchase>();
        private static int _orderCount;

        /// <summary>When true (only tests set it), a purchase started from now on is paid; otherwise it fails unpaid.</summary>
        public static bool PaymentsSucceed;

        /// <summary>Every call the store was asked: Initialize (the product ids, comma-separated), InitiatePurchase,
        /// ConfirmPendingPurchase, RestoreTransactions, with the product id.</summary>
        public static readonly List<(string Method, string ProductId)> Calls = new List<(string Method, string ProductId)>();

        internal static readonly AnswerQueue Answers = new AnswerQueue();

        /// <summary>The catalog file's path.</summary>
        public static string CatalogPath => Path.Combine(AppContext.BaseDirectory, "store-catalog.json");

        /// <summary>Forgets the calls, the purchases and the answers not given yet, and makes payments fail again.</summary>
        public static void Reset()
        {
            PaymentsSucceed = false;
            Calls.Clear();
            _owned.Clear();
            Answers.Clear();
        }

        internal static void Record(string method, string productId)
        {
            Calls.Add((method, productId));
            Say(method + " " + productId);
        }

        internal static void Say(string line) => Console.WriteLine("[Store] " + line);

        /// <summary>The catalog by store id; empty when the file is missing.</summary>
        internal static Dictionary<string, CatalogEntry> LoadCatalog()
        {
            var catalog = new Dictionary<string, CatalogEntry>();
            if (!File.Exists(CatalogPath))
            {
                Say("no catalog at " + CatalogPath);
                return catalog;
            }
            foreach (var entry in JsonSerializer.Deserialize<List<CatalogEntry>>(File.ReadAllText(CatalogPath)))
            {
                catalog[entry.id] = entry;
            }
            return catalog;
        }

        /// <summary>Gives the product the receipt and transaction id its store would have kept, if any.</summary>
        internal static void RestoreReceipt(Product product)
        {
            if (_owned.TryGetValue(product.definition.storeSpecificId, out var owned))
            {
                product.receipt = owned.Receipt;
                product.transactionID = owned.TransactionId;
            }
        }

        /// <summary>Charges the product: a fresh purchase token and order, and a receipt in Unity's Google Play form.</summary>
        internal static void Pay(Product product)
        {
            var token = Guid.NewGuid().ToString("N");
            var purchase = new Dictionary<string, object>
            {
                ["orderId"] = "GPA." + (++_orderCount).ToString("0000-0000-0000-00000"),
                ["productId"] = product.definition.storeSpecificId,
                ["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                ["purchaseState"] = 0,
                ["purchaseToken"] = token,
            };
            var json = JsonSerializer.Serialize(purchase, _receiptJson);
            // The stand-in signs with a SHA-256 digest of the purchase data where the store would use its RSA key.
            var signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json)));
            var payload = JsonSerializer.Serialize(new Dictionary<string, string> { ["json"] = json, ["signature"] = signature }, _receiptJson);
            product.receipt = JsonSerializer.Serialize(new Dictionary<string, string> { ["Store"] = GooglePlay.Name, ["TransactionID"] = token, ["Payload"] = payload }, _receiptJson);
            product.transactionID = token;
            _owned[product.definition.storeSpecificId] = new OwnedPurchase { Receipt = product.receipt, TransactionId = token, Pending = true };
            Say("charged " + product.definition.id + ", transaction " + token);
        }

        /// <summary>Whether the product's last purchase waits for confirmation.</summary>
        internal static bool IsPending(Product product) =>
            _owned.TryGetValue(product.definition.storeSpecificId, out var owned) && owned.Pending && owned.TransactionId == product.transactionID;

        /// <summary>Finishes the purchase: a consumable is consumed, a non-consumable stays owned.</summary>
        internal static void Finish(Product product)
        {
            var storeId = product.definition.storeSpecificId;
            if (product.definition.type == ProductType.Consumable)
            {
                _owned.Remove(storeId);
            }
            else if (_owned.TryGetValue(storeId, out var owned))
            {
                owned.Pending = false;
            }
            Say("finished " + product.definition.id);
        }

        /// <summary>Whether the store keeps a finished purchase of this non-consumable.</summary>
        internal static bool Owns(Product product) =>
            product.definition.type == ProductType.NonConsumable && _owned.TryGetValue(product.definition.storeSpecificId, out var owned) && !owned.Pending;
    }
}
