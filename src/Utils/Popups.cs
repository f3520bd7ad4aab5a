namespace Utils
{
    /// <summary>
    /// The popups that MenuHandler hands out.
    /// </summary>
    public enum Popups
    {
        Info,
        NoCoins,
        UpdateAvailable,
        KingOfTheHill,
        CharacterSelect,
        Iap,
        WinPopup,
        TextWithCoinShowerPopup
    }
}
