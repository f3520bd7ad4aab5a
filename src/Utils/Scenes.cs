namespace Utils
{
    /// <summary>
    /// The game's scenes.
    /// </summary>
    public enum Scenes
    {
        Main,
        Game
    }
}
