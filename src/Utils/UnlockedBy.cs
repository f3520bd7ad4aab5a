namespace Utils
{
    /// <summary>
    /// How an item can be unlocked.
    /// </summary>
    public enum UnlockedBy
    {
        Start,
        SlotMachine,
        Purchase
    }
}
