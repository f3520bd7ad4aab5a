using System;
using UnityEngine;

/// <summary>
/// A menu of its own type T, so MenuManager can look it up by type.
/// </summary>
public abstract class Menu<T> : Menu where T : Menu<T>
{
}

/// <summary>
/// A full-screen menu that MenuManager opens and closes, one at a time.
/// </summary>
public abstract class Menu : MonoBehaviour
{
    /// <summary>
    /// When set, closing the menu destroys it instead of hiding it.
    /// </summary>
    public bool DestroyOnClose;

    /// <summary>
    /// Shows the menu, then calls onShown.
    /// </summary>
    public virtual void ShowMenu(Action onShown = null)
    {
        gameObject.SetActive(true);
        if (onShown != null)
        {
            onShown();
        }
    }

    /// <summary>
    /// Hides the menu (or destroys it when DestroyOnClose is set), then calls onClosed.
    /// </summary>
    public virtual void CloseMenu(Action onClosed)
    {
        if (DestroyOnClose)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }

        if (onClosed != null)
        {
            onClosed();
        }
    }
}
