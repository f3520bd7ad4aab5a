/// <summary>
/// Game events that SportsEventManager passes to its observers.
/// </summary>
public enum SportsEvents
{
    BuyItem,
    ItemBought,
    IAPTimeEnded,
    Feel_Good,
    Car_Gained,
    Car_Unlocked,
    Car_Unlocked_Directly,
    Level_Gained,
    Level_Unlocked_Directly,
    Upgrade_Points_Gained,
    Car_Skin_Gained,
    Car_Outfit_Gained,
    MaxTickets_Gained
}
