/// <summary>
/// A screen that MenuButtons under it ask to move to another screen.
/// </summary>
public interface IMenuScreen
{
    /// <summary>
    /// Goes back to the screen shown before this one.
    /// </summary>
    void TransitionToPreviousScreen();

    /// <summary>
    /// Goes on to the given screen.
    /// </summary>
    void TransitionToNextScreen(Utils.Menus menu);
}
