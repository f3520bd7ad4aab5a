using UnityEngine;

/// <summary>
/// A screen of the main canvas, one per Utils.Menus. Its MenuHandler switches screens and calls
/// the Will/Did hooks around each switch.
/// </summary>
public class MenuScreenBase : MonoBehaviour, IMenuScreen
{
    /// <summary>
    /// Which screen this is.
    /// </summary>
    public Utils.Menus MenuType;

    /// <summary>
    /// Direction the screen slides in from when entered.
    /// </summary>
    public int EnterDir;

    /// <summary>
    /// Direction the screen slides out to when left.
    /// </summary>
    public int ExitDir;

    /// <summary>
    /// The game manager.
    /// </summary>
    protected GameManager _gman
    {
        get { return GameManager.Instance; }
    }

    /// <summary>
    /// The MenuHandler this screen belongs to; it sets itself here when it finds the screen.
    /// </summary>
    public MenuHandler MenuHandlerScript { get; set; }

    protected virtual void Start()
    {
        if (MenuHandlerScript == null)
        {
            Debug.LogError(name + ": no MenuHandler found for screen " + MenuType);
        }
    }

    /// <summary>
    /// Called when the screen is about to be shown; it is already active.
    /// </summary>
    public virtual void WillEnterMenu()
    {
    }

    /// <summary>
    /// Called once the screen is shown.
    /// </summary>
    public virtual void DidEnterMenu()
    {
    }

    /// <summary>
    /// Called before the screen is hidden; it is still active.
    /// </summary>
    public virtual void WillExitMenu()
    {
    }

    /// <summary>
    /// Goes back to the previous screen.
    /// </summary>
    public virtual void TransitionToPreviousScreen()
    {
        MenuHandlerScript.TransitionToPreviousScreen();
    }

    /// <summary>
    /// Goes on to the given screen.
    /// </summary>
    public void TransitionToNextScreen(Utils.Menus menu)
    {
        MenuHandlerScript.TransitionToNextScreen(menu);
    }
}
