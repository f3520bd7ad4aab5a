/// <summary>
/// The packs the shop can show.
/// </summary>
public enum IAPPackID
{
    CoinChallenger,
    CoinCollector,
    CoinChampion,
    TicketRefill,
    TicketBundle,
    MaxTickets,
    CharacterBundle,
    StarterBundle
}
