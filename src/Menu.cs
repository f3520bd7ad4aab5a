using System;
using UnityEngine;

/// <summary>
/// A menu of its own type T, so MenuManager can look it up by type; the live one is T.Instance.
/// </summary>
public abstract class Menu<T> : Menu where T : Menu<T>
{
    /// <summary>
    /// The live menu of this type, or null.
    /// </summary>
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = (T)this;
    }

    protected virtual void OnDestroy()
    {
        if (ReferenceEquals(Instance, this))
        {
            Instance = null;
        }
    }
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
