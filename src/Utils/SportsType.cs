namespace Utils
{
    /// <summary>
    /// The sports shown as cards in the main menu carousel.
    /// </summary>
    public enum SportsType
    {
        Football,
        Icehockey,
        AmericanFootball,
        Golf,
        Basketball,
        MotorSports,
        Volleyball
    }
}
