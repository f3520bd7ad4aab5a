using System;

/// <summary>
/// A bought product and how often it was bought, as kept in the player data.
/// </summary>
[Serializable]
public class SKUDataObject
{
    public string SKU;
    public int Amount;

    public SKUDataObject(string sku, int amount)
    {
        SKU = sku;
        Amount = amount;
    }
}
