namespace Utils
{
    /// <summary>
    /// The screens that MenuHandler switches between.
    /// </summary>
    public enum Menus
    {
        Main,
        CarSelection,
        NewProgressionMenu,
        Casino,
        Shop
    }
}
