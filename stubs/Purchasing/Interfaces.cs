// Stand-in for Unity IAP (UnityEngine.Purchasing): the listener, controller and extension interfaces.
using System;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    /// <summary>A store module handed to <see cref="ConfigurationBuilder.Instance"/>.</summary>
    public interface IPurchasingModule
    {
    }
}

namespace UnityEngine.Purchasing
{
    /// <summary>Receives the store's answers: initialisation, purchases and failures.</summary>
    public interface IStoreListener
    {
        /// <summary>The store is ready; the products are in <paramref name="controller"/>.</summary>
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        /// <summary>The store could not be set up.</summary>
        void OnInitializeFailed(InitializationFailureReason error);

        /// <summary>A purchase was paid; answer Complete once its content is given, Pending to be asked again.</summary>
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        /// <summary>A purchase did not go through.</summary>
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    /// <summary>The store's products and purchase calls.</summary>
    public interface IStoreController
    {
        /// <summary>The products declared to the store.</summary>
        ProductCollection products { get; }

        /// <summary>Starts buying a product; the answer comes to the listener later.</summary>
        void InitiatePurchase(Product product);

        /// <summary>Completes a purchase that ProcessPurchase left pending.</summary>
        void ConfirmPendingPurchase(Product product);
    }

    /// <summary>Gives the store-specific extensions.</summary>
    public interface IExtensionProvider
    {
        /// <summary>The extension of type <typeparamref name="T"/>.</summary>
        T GetExtension<T>() where T : IStoreExtension;
    }

    /// <summary>Marks a store-specific extension.</summary>
    public interface IStoreExtension
    {
    }

    /// <summary>Apple App Store extension.</summary>
    public interface IAppleExtensions : IStoreExtension
    {
        /// <summary>Asks the store to send again the purchases it keeps; the callback tells whether the request worked.</summary>
        void RestoreTransactions(Action<bool> callback);
    }
}
