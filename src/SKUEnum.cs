/// <summary>
/// Store products. Every member's name is its product id, except sku_custom, whose id is
/// given as a string in IAPInfo.SKU.
/// </summary>
public enum SKUEnum
{
    sku_custom,
    sku_refresh_tickets,
    sku_coins_challenger,
    sku_coins_collector,
    sku_coins_champion,
    sku_tickets_bundle,
    sku_max_tickets,
    sku_character_bundle,
    sku_starter_bundle
}
