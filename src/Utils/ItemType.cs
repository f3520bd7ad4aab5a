namespace Utils
{
    /// <summary>
    /// Kinds of collectable items in the player's collection.
    /// </summary>
    public enum ItemType
    {
        Car,
        Helmet,
        Level
    }
}
