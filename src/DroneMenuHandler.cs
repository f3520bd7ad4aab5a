using UnityEngine;

/// <summary>
/// The drone's menu items in the game scene.
/// </summary>
public class DroneMenuHandler : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _menuItems = new GameObject[0];

    /// <summary>
    /// Hides every menu item.
    /// </summary>
    public void HideAllMenuItems()
    {
        foreach (GameObject item in _menuItems)
        {
            if (item != null)
            {
                item.SetActive(false);
            }
        }
    }
}
