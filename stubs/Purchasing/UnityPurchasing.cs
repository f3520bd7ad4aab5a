// Stand-in for Unity IAP (UnityEngine.Purchasing): UnityPurchasing.Initialize and the store controller it answers with.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>Starts the store.</summary>
    public static class UnityPurchasing
    {
        /// <summary>
        /// Declares the builder's products to the store. At the end of the frame the listener gets OnInitialized with every
        /// declared product (found in the catalog by store id, else by product id; those it lacks are not available), or OnInitializeFailed(NoProductsAvailable) if none is available.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreStandIn.Record("Initialize", string.Join(",", builder.products.Select(p => p.id)));
            var catalog = StoreStandIn.LoadCatalog();
            var products = new List<Product>();
            foreach (var definition in builder.products)
            {
                if (!catalog.TryGetValue(definition.storeSpecificId, out var entry))
                {
                    catalog.TryGetValue(definition.id, out entry);
                }
                var product = new Product(definition, new ProductMetadata(entry?.priceString, entry?.title, entry?.currency, entry?.price ?? 0m), entry != null);
                StoreStandIn.RestoreReceipt(product);
                products.Add(product);
            }
            var controller = new StoreController(listener, new ProductCollection(products.ToArray()));
            StoreStandIn.Answers.Later(() =>
            {
                int available = products.Count(p => p.availableToPurchase);
                if (available == 0)
                {
                    StoreStandIn.Say("answers OnInitializeFailed: NoProductsAvailable");
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                StoreStandIn.Say("answers OnInitialized: " + products.Count + " products, " + available + " available");
                listener.OnInitialized(controller, controller);
            });
        }
    }

    /// <summary>The store's controller and its extensions (the stand-in's store is Google Play; restoring works as on Apple's).</summary>
    internal sealed class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener _listener;

        public StoreController(IStoreListener listener, ProductCollection products)
        {
            _listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            StoreStandIn.Record("InitiatePurchase", product.definition.id);
            bool paid = StoreStandIn.PaymentsSucceed;
            StoreStandIn.Answers.Later(() =>
            {
                if (!product.availableToPurchase)
                {
                    Fail(product, PurchaseFailureReason.ProductUnavailable);
                }
                else if (!paid)
                {
                    // Nobody pays here: the buyer leaves the store's payment sheet without paying.
                    Fail(product, PurchaseFailureReason.UserCancelled);
                }
                else
                {
                    StoreStandIn.Pay(product);
                    Deliver(product);
                }
            });
        }

        public void ConfirmPendingPurchase(Product product)
        {
            StoreStandIn.Record("ConfirmPendingPurchase", product.definition.id);
            if (StoreStandIn.IsPending(product))
            {
                StoreStandIn.Finish(product);
            }
        }

        public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

        public void RestoreTransactions(Action<bool> callback)
        {
            StoreStandIn.Record("RestoreTransactions", null);
            StoreStandIn.Answers.Later(() =>
            {
                foreach (var product in products.all.Where(StoreStandIn.Owns))
                {
                    Deliver(product);
                }
                StoreStandIn.Say("answers RestoreTransactions: true");
                // The callback is always given true here because restoring never fails, whereas
                // the real store can answer false when a restore does not succeed.
                callback(true);
            });
        }

        private void Fail(Product product, PurchaseFailureReason reason)
        {
            StoreStandIn.Say("answers OnPurchaseFailed: " + product.definition.id + " " + reason);
            _listener.OnPurchaseFailed(product, reason);
        }

        private void Deliver(Product product)
        {
            StoreStandIn.Say("answers ProcessPurchase: " + product.definition.id);
            var result = _listener.ProcessPurchase(new PurchaseEventArgs(product));
            StoreStandIn.Say("ProcessPurchase of " + product.definition.id + " returned " + result);
            if (result == PurchaseProcessingResult.Complete && StoreStandIn.IsPending(product))
            {
                StoreStandIn.Finish(product);
            }
        }
    }
}
