using UnityEngine;

/// <summary>
/// The mission tree screen (Utils.Menus.NewProgressionMenu). On entering it shows the tree of
/// the sport and event picked on the main menu and hides the other trees.
/// </summary>
public class ProgressionMenu : MenuScreenBase
{
    [SerializeField]
    private ProgressionBackground _background;

    /// <summary>
    /// Picks the tree of GameManager.lastActiveSports and lastActiveEvent, makes it the active
    /// tree, links its nodes back to their parents and shows it.
    /// </summary>
    public override void WillEnterMenu()
    {
        base.WillEnterMenu();

        SportsTree shown = null;
        foreach (SportsTree tree in GetComponentsInChildren<SportsTree>(true))
        {
            bool match = shown == null && tree.SType == _gman.lastActiveSports && tree.EType == _gman.lastActiveEvent;
            tree.gameObject.SetActive(match);
            if (match)
            {
                shown = tree;
            }
        }

        if (shown == null)
        {
            Debug.LogError("No mission tree for " + _gman.lastActiveSports + " " + _gman.lastActiveEvent);
            return;
        }

        _gman.activeTree = shown.SType + "_" + shown.EType;
        shown.InitPrevNodes(shown.Root);
        shown.Show(_background);
    }
}
