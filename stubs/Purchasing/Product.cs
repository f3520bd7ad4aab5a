// Stand-in for Unity IAP (UnityEngine.Purchasing): products, their definitions, metadata and collection.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>A product as the game declared it.</summary>
    public class ProductDefinition
    {
        /// <summary>Creates a definition.</summary>
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        /// <summary>The game's id of the product.</summary>
        public string id { get; }

        /// <summary>The id the store knows the product by.</summary>
        public string storeSpecificId { get; }

        /// <summary>Consumable or not.</summary>
        public ProductType type { get; }
    }

    /// <summary>What the store says about a product: title and price.</summary>
    public class ProductMetadata
    {
        /// <summary>Creates metadata.</summary>
        public ProductMetadata(string priceString, string title, string currencyCode, decimal price)
        {
            localizedPriceString = priceString ?? string.Empty;
            localizedTitle = title ?? string.Empty;
            isoCurrencyCode = currencyCode ?? string.Empty;
            localizedPrice = price;
        }

        /// <summary>The price as the store shows it.</summary>
        public string localizedPriceString { get; }

        /// <summary>The title as the store shows it.</summary>
        public string localizedTitle { get; }

        /// <summary>The ISO 4217 code of the price's currency.</summary>
        public string isoCurrencyCode { get; }

        /// <summary>The price.</summary>
        public decimal localizedPrice { get; }
    }

    /// <summary>A product of the store, with its metadata and its receipt once bought.</summary>
    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }

        /// <summary>The game's declaration.</summary>
        public ProductDefinition definition { get; }

        /// <summary>The store's title and price.</summary>
        public ProductMetadata metadata { get; }

        /// <summary>Whether the store sells it.</summary>
        public bool availableToPurchase { get; }

        /// <summary>The store's receipt of the last purchase (JSON), or null.</summary>
        public string receipt { get; internal set; }

        /// <summary>The store's id of the last purchase, or null.</summary>
        public string transactionID { get; internal set; }

        /// <summary>Whether the product has a receipt.</summary>
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);

        /// <summary>The product id.</summary>
        public override string ToString() => definition.id;
    }

    /// <summary>The store's products.</summary>
    public class ProductCollection
    {
        private readonly Product[] _products;

        internal ProductCollection(Product[] products)
        {
            _products = products;
        }

        /// <summary>Every declared product, available or not.</summary>
        public Product[] all => _products;

        /// <summary>The product with this game id (or store id), or null.</summary>
        public Product WithID(string id)
        {
            return Array.Find(_products, p => p.definition.id == id) ?? Array.Find(_products, p => p.definition.storeSpecificId == id);
        }
    }

    /// <summary>The paid purchase handed to ProcessPurchase.</summary>
    public class PurchaseEventArgs
    {
        /// <summary>Wraps the purchased product.</summary>
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        /// <summary>The product, with its receipt.</summary>
        public Product purchasedProduct { get; }

        /// <summary>The product id.</summary>
        public override string ToString() => "PurchaseEventArgs(" + purchasedProduct + ")";
    }
}
