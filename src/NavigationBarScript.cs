using UnityEngine;

/// <summary>
/// The bottom navigation bar of the main menu. It stays hidden during the first-time flow until
/// the game phase reaches showFromPhase, or until Show is called.
/// </summary>
public class NavigationBarScript : MonoBehaviour
{
    private static NavigationBarScript _live;

    [SerializeField]
    private GameObject _bar;

    [SerializeField]
    private int _showFromPhase = 9;

    private void Awake()
    {
        _live = this;
    }

    private void OnEnable()
    {
        GameManager gman = GameManager.Instance;
        _bar.SetActive(gman == null || gman.PlayerData == null || gman.PlayerData.gamePhase >= _showFromPhase);
    }

    private void OnDestroy()
    {
        if (_live == this)
        {
            _live = null;
        }
    }

    /// <summary>
    /// Shows the navigation bar.
    /// </summary>
    public static void Show()
    {
        if (_live != null)
        {
            _live._bar.SetActive(true);
        }
    }
}
