/*
 * Routes a button press to the nearest IMenuScreen above it: back buttons request the previous
 * screen, others request targetMenu.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour {

    public bool isBackButton;
    public Utils.Menus targetMenu;

    IMenuScreen parentScreen;

    private void Start()
    {
        // Looked up once in Start and reused by every Transition call.
        parentScreen = GetComponentInParent<IMenuScreen>();

        if (parentScreen == null)
        {
            Debug.LogError("IMenuScreen was not found. One of the MenuButton parents needs to have an IMenuScreen component");
        }
    }

    public void Transition()
    {
        if (isBackButton)
        {
            parentScreen.TransitionToPreviousScreen();
        }
        else
        {
            parentScreen.TransitionToNextScreen(targetMenu);
        }
    }
}
