// Stand-in for Unity IAP (UnityEngine.Purchasing): the product declaration (ConfigurationBuilder, IDs, module, store names).
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    /// <summary>The standard module; the stand-in has one store, Google Play.</summary>
    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        /// <summary>The module.</summary>
        public static StandardPurchasingModule Instance() => _instance;
    }

    /// <summary>The Apple App Store's name.</summary>
    public class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    /// <summary>The Google Play store's name.</summary>
    public class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    /// <summary>Store-specific ids of one product: store name to id.</summary>
    public class IDs : IEnumerable
    {
        private readonly Dictionary<string, string> _byStore = new Dictionary<string, string>();

        /// <summary>Gives the product the id <paramref name="id"/> in each of <paramref name="stores"/>.</summary>
        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores)
            {
                _byStore[store] = id;
            }
        }

        /// <summary>The id for <paramref name="store"/>, or null.</summary>
        public string ForStore(string store) => _byStore.TryGetValue(store, out var id) ? id : null;

        /// <summary>The pairs store name, id.</summary>
        public IEnumerator GetEnumerator() => _byStore.GetEnumerator();
    }

    /// <summary>Collects the products to declare to the store.</summary>
    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> _products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        /// <summary>The declared products, one per id.</summary>
        public IReadOnlyList<ProductDefinition> products => _products;

        /// <summary>A new builder for <paramref name="module"/>.</summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        /// <summary>Declares a product; its store id is the Google Play one if given, else <paramref name="id"/>. A repeated id is ignored.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs = null)
        {
            if (_products.Exists(p => p.id == id))
            {
                return this;
            }
            var storeId = storeIDs?.ForStore(GooglePlay.Name);
            _products.Add(new ProductDefinition(id, string.IsNullOrEmpty(storeId) ? id : storeId, type));
            return this;
        }
    }
}
