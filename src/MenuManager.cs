using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one active menu at a time. Menus are looked up by their concrete type.
/// </summary>
public class MenuManager : SingletonBase<MenuManager>
{
    [SerializeField]
    private Menu[] _menus;
    private Dictionary<Type, Menu> _cachedMenus;
    private Stack<Menu> _menuHistory;

    private Menu _activeMenu;

    public IEnumerator Init()
    {
        _cachedMenus = new Dictionary<Type, Menu>();
        _menuHistory = new Stack<Menu>();

        yield return null;
    }

    /// <summary>
    /// Goes back to the last open menu
    /// </summary>
    public void Back()
    {
        Menu back = _menuHistory.Pop();
        back.ShowMenu(null);
    }

    /// <summary>
    /// Opens a menu
    /// </summary>
    /// <param name="menu">Instance of the menu to open</param>
    public void ShowMenu(Menu menu)
    {
        if (_activeMenu != null)
        {
            _menuHistory.Push(_activeMenu);
            // The new menu is shown only from the close callback, so it opens after the current
            // menu has finished closing.
            _activeMenu.CloseMenu(() => 
            {
                _activeMenu = menu;
                menu.ShowMenu();
            });
        }
        else
        {
            _activeMenu = menu;
            _activeMenu.ShowMenu();
        }
        
    }

    /// <summary>
    /// Returns the instance of the the given type of menu.
    /// </summary>
    /// <typeparam name="T">Type of the menu to return</typeparam>
    /// <returns>Menu of type T</returns>
    public T GetMenu<T>() where T : Menu<T>
    {
        // A cached entry is returned as it is, without creating a new instance.
        if (_cachedMenus.ContainsKey(typeof(T)))
        {
            return _cachedMenus[typeof(T)] as T;
        }
        else 
        {
            Type t = typeof(T);
            for (int i = 0; i < _menus.Length; ++i)
            {
                // Exact type match, so a subclass of T listed in _menus is not picked.
                if (_menus[i].GetType() == t)
                {
                    GameObject clonedMenu = Instantiate(_menus[i].gameObject, Vector3.zero, Quaternion.identity);

                    if (!_menus[i].DestroyOnClose)
                    {
                        _cachedMenus.Add(t, clonedMenu.GetComponent<T>());
                    }

                    return clonedMenu.GetComponent<T>();
                }
            }
        }
        // Reached when no entry in _menus has type T.
        return null;
    }
}
