using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches the screens of the main canvas (one MenuScreenBase per Utils.Menus, found among its
/// children) and hands out and shows its popups (one Popup per Utils.Popups).
/// </summary>
public class MenuHandler : MonoBehaviour
{
    private Dictionary<Utils.Menus, MenuScreenBase> _screens;
    private Dictionary<Utils.Popups, Popup> _popups;
    private readonly Stack<MenuScreenBase> _history = new Stack<MenuScreenBase>();
    private MenuScreenBase _current;

    private void Awake()
    {
        Collect();
    }

    /// <summary>
    /// Finds the screens and popups among the children, active or not, and hides the screens
    /// but the current one.
    /// </summary>
    private void Collect()
    {
        _screens = new Dictionary<Utils.Menus, MenuScreenBase>();
        foreach (MenuScreenBase screen in GetComponentsInChildren<MenuScreenBase>(true))
        {
            _screens[screen.MenuType] = screen;
            screen.MenuHandlerScript = this;
            if (screen != _current)
            {
                screen.gameObject.SetActive(false);
            }
        }

        _popups = new Dictionary<Utils.Popups, Popup>();
        foreach (Popup popup in GetComponentsInChildren<Popup>(true))
        {
            _popups[popup.PopupType] = popup;
        }
    }

    /// <summary>
    /// Leaves the current screen for the given one and remembers the current one for going back.
    /// Works also when no screen is shown yet.
    /// </summary>
    public void TransitionToNextScreen(Utils.Menus menu)
    {
        MenuScreenBase next;
        if (!_screens.TryGetValue(menu, out next))
        {
            Debug.LogError("MenuHandler has no screen " + menu);
            return;
        }
        if (next == _current)
        {
            return;
        }

        if (_current != null)
        {
            _history.Push(_current);
        }
        SwitchTo(next);
    }

    /// <summary>
    /// Goes back to the screen shown before the current one; does nothing when there is none.
    /// </summary>
    public void TransitionToPreviousScreen()
    {
        while (_history.Count > 0)
        {
            MenuScreenBase previous = _history.Pop();
            if (previous != null)
            {
                SwitchTo(previous);
                return;
            }
        }
    }

    private void SwitchTo(MenuScreenBase next)
    {
        MenuScreenBase previous = _current;
        if (previous != null)
        {
            previous.WillExitMenu();
            previous.gameObject.SetActive(false);
        }

        _current = next;
        next.gameObject.SetActive(true);
        next.WillEnterMenu();
        next.DidEnterMenu();

        if (previous != null && AnalyticsManager.Instance != null)
        {
            AnalyticsManager.Instance.LogEventMenuExited(previous.MenuType + ":" + next.MenuType);
            AnalyticsManager.Instance.LogEventMenuEntered(next.MenuType + ":" + previous.MenuType);
        }
    }

    /// <summary>
    /// The popup of the given type, to fill with Init and show with ShowPopup.
    /// </summary>
    public Popup GetPopup(Utils.Popups popup)
    {
        Popup found;
        if (!_popups.TryGetValue(popup, out found))
        {
            Debug.LogError("MenuHandler has no popup " + popup);
            return null;
        }
        return found;
    }

    /// <summary>
    /// Shows the popup above the screens. With hideOthers the other open popups close first;
    /// without it they stay open under this one.
    /// </summary>
    public void ShowPopup(Popup popup, bool hideOthers = true)
    {
        if (hideOthers)
        {
            foreach (Popup other in _popups.Values)
            {
                if (other != popup && other != null && other.gameObject.activeSelf)
                {
                    other.Hide();
                }
            }
        }

        popup.Show();
    }

    /// <summary>
    /// Opens the daily reward popup when the next reward is due and the first-time flow is over:
    /// moves the reward day on, sets the next reward a day later and saves.
    /// </summary>
    public void ShowDailyRewardIfDue()
    {
        Serializer.PlayerDataObject data = GameManager.Instance.PlayerData;
        DateTime now = GameManager.Instance.GetServerOrDeviceTime();
        if (data.gamePhase < 30 || now < data.nextDailyRewardTime)
        {
            return;
        }
        data.dailyRewardDay++;
        data.nextDailyRewardTime = now.AddDays(1);
        GameManager.Instance.SaveGame();
        DailyRewardPopup popup = GetComponentInChildren<DailyRewardPopup>(true);
        popup.Init(data.dailyRewardDay, data.nextDailyRewardTime);
        popup.gameObject.SetActive(true);
    }
}
