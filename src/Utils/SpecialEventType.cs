namespace Utils
{
    /// <summary>
    /// Seasonal event a sports card or mission tree belongs to.
    /// </summary>
    public enum SpecialEventType
    {
        None,
        Halloween
    }
}
