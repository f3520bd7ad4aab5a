using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A reusable message popup of the main canvas (one per Utils.Popups): a header, a description,
/// three extra labels, a picture and two buttons. MenuHandler hands it out and shows it.
/// </summary>
public class Popup : MonoBehaviour
{
    /// <summary>
    /// Called when one of the popup's buttons is pressed.
    /// </summary>
    public delegate void BtnDelegate();

    /// <summary>
    /// Which popup this is.
    /// </summary>
    public Utils.Popups PopupType;

    [SerializeField] private Text headerLabel;
    [SerializeField] private Text descLabel;
    [SerializeField] private Text priceLabel;
    [SerializeField] private Text skuLabel;
    [SerializeField] private Text sourceLabel;
    [SerializeField] private Image picture;
    [SerializeField] private Button button1;

    /// <summary>
    /// The second (bottom) button.
    /// </summary>
    public GameObject button2Obj;

    /// <summary>
    /// A further label some popups show, e.g. the world record.
    /// </summary>
    public GameObject extraText3;

    private float _hideAfter;
    private Coroutine _hideRoutine;

    /// <summary>
    /// Fills the popup. A label given null is left as it is; a picture is shown at the given
    /// scale. Each button calls its callback, or hides the popup when it has none. With a
    /// duration above zero the popup hides itself that many seconds after it is shown.
    /// </summary>
    public void Init(string headerLabel, string descLabel, string priceLabel, string skuLabel, string sourceLabel,
        Sprite picture, Vector2 pictureScale, BtnDelegate closeCallback = null, BtnDelegate bottomButtonClickCallback = null,
        float duration = 0)
    {
        SetText(this.headerLabel, headerLabel);
        SetText(this.descLabel, descLabel);
        SetText(this.priceLabel, priceLabel);
        SetText(this.skuLabel, skuLabel);
        SetText(this.sourceLabel, sourceLabel);

        if (picture != null && this.picture != null)
        {
            this.picture.sprite = picture;
            this.picture.SetNativeSize();
            this.picture.transform.localScale = new Vector3(pictureScale.x, pictureScale.y, 1f);
            this.picture.gameObject.SetActive(true);
        }

        WireButton(button1, closeCallback);
        WireButton(button2Obj != null ? button2Obj.GetComponent<Button>() : null, bottomButtonClickCallback);

        if (_hideRoutine != null)
        {
            StopCoroutine(_hideRoutine);
            _hideRoutine = null;
        }
        _hideAfter = duration;
        if (_hideAfter > 0 && gameObject.activeInHierarchy)
        {
            _hideRoutine = StartCoroutine(HideLater());
        }
    }

    /// <summary>
    /// Opens the popup above its siblings.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// Closes the popup.
    /// </summary>
    public void Hide()
    {
        _hideAfter = 0;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Gives a button other art: up as it stands, down while it is pressed.
    /// </summary>
    public void SetButtonImage(GameObject button, Sprite up, Sprite down)
    {
        button.GetComponent<Image>().sprite = up;
        SpriteState state = button.GetComponent<Button>().spriteState;
        state.pressedSprite = down;
        button.GetComponent<Button>().spriteState = state;
    }

    /// <summary>
    /// Picks the car for player 1 (the car buttons of the character select popup call it).
    /// </summary>
    public void SelectCar(int carId)
    {
        GameManager.Instance.matchSettings.p1Car = carId;
    }

    private void OnEnable()
    {
        if (_hideAfter > 0 && _hideRoutine == null)
        {
            _hideRoutine = StartCoroutine(HideLater());
        }
    }

    private void OnDisable()
    {
        _hideRoutine = null;
    }

    private IEnumerator HideLater()
    {
        yield return new WaitForSeconds(_hideAfter);
        _hideRoutine = null;
        Hide();
    }

    private void WireButton(Button button, BtnDelegate callback)
    {
        if (button == null)
        {
            return;
        }

        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            if (callback != null)
            {
                callback();
            }
            else
            {
                Hide();
            }
        });
    }

    private static void SetText(Text label, string text)
    {
        if (label != null && text != null)
        {
            label.text = text;
        }
    }
}
