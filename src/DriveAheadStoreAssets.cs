using NewIAPSetup;

/// <summary>
/// Store look-ups for screens outside the shop.
/// </summary>
public static class DriveAheadStoreAssets
{
    /// <summary>
    /// The store's localized price of a product, or IAPManager.priceError when it is not known.
    /// </summary>
    public static string GetMarketPriceAndCurrencyForItem(string sku)
    {
        if (IAPManager.Instance == null)
        {
            return IAPManager.priceError;
        }

        return IAPManager.Instance.GetPriceAndCurrency(sku);
    }
}
