using System;
using System.Collections.Generic;

/// <summary>
/// A store product: its id, store ids, and what it gives.
/// </summary>
[Serializable]
public class IAPInfo
{
    public int Id;

    /// <summary>
    /// The product id is this name, or SKU when it is sku_custom.
    /// </summary>
    public SKUEnum SkuEnum;
    public string SKU;

    public bool NonConsumable;
    public string iOSStoreId;
    public string AndroidStoreId;

    /// <summary>
    /// A timed offer ends this many minutes after it was first seen; 0 means it never ends.
    /// </summary>
    public int MinutesTheOfferLasts;

    /// <summary>
    /// Cars the player must own before the product can be bought.
    /// </summary>
    public List<CarID> RequiredCharacters = new List<CarID>();

    public List<IAPContent> ContentPackage = new List<IAPContent>();
}
