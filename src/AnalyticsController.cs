using System.Collections.Generic;
using NewIAPSetup;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Sends the game's own events and purchases to Unity Analytics.
/// </summary>
public class AnalyticsController : SingletonBase<AnalyticsController>
{
    /// <summary>
    /// Sends a custom event; its data are the categories (joined by commas) and the parameters.
    /// </summary>
    public static void Event(string name, string[] categories, Dictionary<string, string> parameters)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        if (categories != null && categories.Length > 0)
        {
            data["categories"] = string.Join(",", categories);
        }
        if (parameters != null)
        {
            foreach (KeyValuePair<string, string> parameter in parameters)
            {
                data[parameter.Key] = parameter.Value;
            }
        }
        Analytics.CustomEvent(name, data);
    }

    /// <summary>
    /// Reports a store purchase with its price from the store, and the pack it gave.
    /// </summary>
    public void IapItemBought(string sku, string packName, int points, string receipt, string signature)
    {
        decimal price = 0;
        string currency = string.Empty;
        if (IAPManager.Instance != null)
        {
            IAPManager.MarketItemInfo info = IAPManager.Instance.GetMarketItemInfo(sku);
            price = (decimal)info.localizedPrice;
            currency = info.currencyCode;
        }

        Analytics.Transaction(sku, price, currency, receipt, signature);
        Event("IAP Item Bought", new string[] { "IAP" }, new Dictionary<string, string>
        {
            { "sku", sku },
            { "pack", packName },
            { "points", points.ToString() }
        });
    }
}
