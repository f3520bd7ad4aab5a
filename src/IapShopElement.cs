using UnityEngine;

/// <summary>
/// A part of a shop slot that is shown only while the slot is open.
/// </summary>
public class IapShopElement : MonoBehaviour
{
    /// <summary>
    /// Shows the element.
    /// </summary>
    public virtual void EnableIAPShopElement()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the element.
    /// </summary>
    public virtual void DisableIAPShopElement()
    {
        gameObject.SetActive(false);
    }
}
