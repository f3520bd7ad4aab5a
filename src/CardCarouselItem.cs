using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One card of the main menu carousel: a sport, and the special event it belongs to. A tap on
/// it opens that sport's mission tree through the main menu.
/// </summary>
public class CardCarouselItem : MonoBehaviour
{
    [SerializeField]
    private Utils.SportsType sType;

    [SerializeField]
    private Utils.SpecialEventType eType;

    /// <summary>
    /// The card's sport.
    /// </summary>
    public Utils.SportsType SType
    {
        get { return sType; }
    }

    /// <summary>
    /// The card's special event.
    /// </summary>
    public Utils.SpecialEventType EType
    {
        get { return eType; }
    }

    private void Awake()
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(OnClick);
        }
    }

    /// <summary>
    /// Hands the tap to the main menu.
    /// </summary>
    public void OnClick()
    {
        MainMenu2 mainMenu = GetComponentInParent<MainMenu2>();
        if (mainMenu == null)
        {
            mainMenu = FindObjectOfType<MainMenu2>();
        }
        mainMenu.OnClickCard(this);
    }
}
