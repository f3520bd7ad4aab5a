// Stand-in for Unity IAP (UnityEngine.Purchasing): its enums, with the members used.
namespace UnityEngine.Purchasing
{
    /// <summary>How a product is bought.</summary>
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    /// <summary>Why the store could not be set up.</summary>
    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    /// <summary>The listener's answer to ProcessPurchase.</summary>
    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    /// <summary>Why a purchase failed.</summary>
    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        UserCancelled,
        DuplicateTransaction,
        Unknown
    }
}
