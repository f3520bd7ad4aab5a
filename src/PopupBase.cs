using UnityEngine;

/// <summary>
/// Base of the popups that run their own flow (the daily reward): a popup drawn over the
/// screens of its MenuHandler.
/// </summary>
public class PopupBase : MonoBehaviour
{
    /// <summary>
    /// The MenuHandler this popup belongs to, the one above it.
    /// </summary>
    public MenuHandler MenuHandlerScript { get; private set; }

    protected virtual void Awake()
    {
        MenuHandlerScript = GetComponentInParent<MenuHandler>();
    }

    protected virtual void Start()
    {
        if (MenuHandlerScript == null)
        {
            Debug.LogError(name + ": no MenuHandler found for this popup");
        }
    }

    /// <summary>
    /// Draws the popup above its siblings when it opens.
    /// </summary>
    protected virtual void OnEnable()
    {
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// Called when the popup closes; subclasses stop what they run.
    /// </summary>
    protected virtual void OnDisable()
    {
    }
}
