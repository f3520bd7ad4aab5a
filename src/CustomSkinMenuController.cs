/*
 * Drives one player's skin customization menu. Initialize sets up the player label, skin group
 * toggles, preview window, portrait and action buttons, then fills a two-column scroll view with
 * the thumbnails of one skin group. Each thumbnail is rendered by its own camera in a separate
 * far-off slot and shown on a toggle button through a render texture. Owned parts are listed
 * first, and the part the preview outfit already wears is selected automatically. Selecting a part
 * updates the preview and shows an unlock action only for parts the player does not own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CustomSkinMenuController : MonoBehaviour
{
    #region Enums, Structs, Class
    public delegate void DoOnSkinScrollViewButtonOnClick(int activeToggleID);
    #endregion

    #region Variables
    [SerializeField]
    [Header("variables")]
    private bool _isPlayer1;

    [Header("scroll view content")]
    [SerializeField]
    GameObject _buttonPrefab;

    #region ComponentReferences
    [SerializeField]
    [Header("components")]
    RectTransform _scrollViewBackground;

    [SerializeField]
    RectTransform _content;

    [SerializeField]
    private CustomSkinPreviewWindow _preview;

    [SerializeField]
    private CharacterPotrait _potrait;

    [SerializeField]
    private CustomizationMenuActionButtonsController _actionButtonController;

    [SerializeField]
    private Text _playerLabel;

    #endregion // ComponentsReferences

    [SerializeField]
    [Header("prefabs")]
    SkinpartSlotCamera _skinPartSlotCameraPrefab;

    [SerializeField]
    [Header("info")]
    SkinGroups _currentSkinGroup;

    [SerializeField]
    CarID _character;

    [SerializeField]
    int _activeSkinGroupToggle;

    [SerializeField]
    int _activeSkinPartToggleButton;

    [SerializeField]
    private CanvasScaler scaler;

    /// <summary>
    /// Holds the "Rendered Slot" roots, one per listed thumbnail, each with its camera and
    /// thumbnail model; they are destroyed and cleared on every refresh and on Release.
    /// </summary>
    private List<GameObject> _renderedSlots = new List<GameObject>();
    #endregion // Variables

    public SkinGroups SkinGroup
    {
        get { return _currentSkinGroup; }
        // Setting the group rebuilds the whole scroll view for that group.
        set {
            _currentSkinGroup = value;
            RefreshScrollView(value, scaler);
        }
    }

    public int ActiveSkinGroupToggle
    {
        get { return _activeSkinGroupToggle; }
        set {
            _activeSkinGroupToggle = value;
            NotifySkinGroupToggleOnClick();
        }
    }

    public int ActiveSkinPartToggleButton
    {
        get { return _activeSkinPartToggleButton; }
        // Private, so only this controller picks the active part; each change raises
        // OnSkinPartToggleButtonOnClick.
        private set {
            _activeSkinPartToggleButton = value;
            NotifySkinPartToggleButtonOnClick();
        }
    }

    /// <summary>
    /// Both events start with an empty handler, so they can be raised with no subscribers.
    /// </summary>
    public event DoOnSkinScrollViewButtonOnClick OnSkinGroupToggleOnClick = delegate(int activeToggleID) {};

    public event DoOnSkinScrollViewButtonOnClick OnSkinPartToggleButtonOnClick = delegate(int activeToggleID) {};

    #region Public
    public void Initialize(CarID character, bool isPlayer1)
    {
        _isPlayer1 = isPlayer1;
        _character = character;
        
        // Chooses the localized "P1" or "P2" label for this side of the screen.
        String playerLabelText = isPlayer1 ? SingletonBase<LocalizationManager>.Instance.GetString("P1") : SingletonBase<LocalizationManager>.Instance.GetString("P2");
        _playerLabel.text = playerLabelText;
        
        SetupSkinGroupToggles();
        // The preview must be initialised before RefreshScrollView below, because the refresh
        // reads _preview.OutFit to decide which button starts active.
        _preview.Initialise(character, _isPlayer1);
        _potrait.Initialise(_character, _isPlayer1);
        _actionButtonController.Initialise();

        // Calls RefreshScrollView directly rather than through SkinGroup, so _currentSkinGroup
        // keeps its Inspector value here.
        RefreshScrollView(SkinGroups.Helmet, scaler);
    }

    /// <summary>
    /// Destroys every rendered slot and the preview slot; Initialize has to run again before the
    /// menu is used once more.
    /// </summary>
    public void Release()
    {
        for (int i = 0; i < _renderedSlots.Count; i++)
        {
            Destroy(_renderedSlots[i]);
        }
        _renderedSlots.Clear();

        _preview.Release();
    }

    void SetupSkinGroupToggles()
    {
        // Each SkinGroupButton child gets its index in hierarchy order as its toggle id; the
        // notify afterwards lets them show which group is active.
        SkinGroupButton[] skinGroupRectTransforms = GetComponentsInChildren<SkinGroupButton>();
        for (int i = 0; i < skinGroupRectTransforms.Length; i++)
        {
            skinGroupRectTransforms[i].InitialiseSkinGroupToggleButton(i);
        }

        NotifySkinGroupToggleOnClick();
    }

    void NotifySkinGroupToggleOnClick()
    {
        if (OnSkinGroupToggleOnClick != null)
        {
            OnSkinGroupToggleOnClick(ActiveSkinGroupToggle);
        }
    }

    void RefreshScrollView(SkinGroups skinGroup, CanvasScaler scaler)
    {
        // Removes the buttons and rendered slots of the previous group before the new group is
        // built.
        SkinPartToggleButton[] buttons = GetComponentsInChildren<SkinPartToggleButton>();

        if (buttons != null)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                Destroy(buttons[i].gameObject);
            }
        }

        for (int i = 0; i < _renderedSlots.Count; i++)
        {
            Destroy(_renderedSlots[i].gameObject);
        }
        _renderedSlots.Clear();

        List<SkinManager.SkinThumbnail> thumbs = SingletonBase<SkinManager>.Instance.GetThumbnails(_character, skinGroup);

        SkinManager skinManager = SingletonBase<SkinManager>.Instance;
        // Owned parts sort before unowned ones, and parts in the same state sort by Id with
        // String.Compare; for example, an owned "b" comes before an unowned "a".
        thumbs.Sort(delegate(SkinManager.SkinThumbnail x, SkinManager.SkinThumbnail y) {
            bool firstIsInInventory = false;
            bool secondIsInInventory = false;

            if (skinManager.HasSkinPart(x.Id, skinGroup))
            {
                firstIsInInventory = true;
            }

            if (skinManager.HasSkinPart(y.Id, skinGroup))
            {
                secondIsInInventory = true;
            }

            if (firstIsInInventory && !secondIsInInventory)
            {
                return -1;
            }

            if (secondIsInInventory && !firstIsInInventory)
            {
                return 1;
            }

            return String.Compare(x.Id, y.Id);
        });

        GridLayoutGroup group = GetComponentInChildren<GridLayoutGroup>();

        float resolutionRatio = SingletonBase<GameManager>.Instance.resolutionRatio;
        // Converts the viewport width from screen pixels to reference-resolution units by scaling
        // it with referenceResolution.x / Screen.width.
        float width = _content.transform.parent.GetComponent<RectTransform>().rect.width;
        float refWidth = scaler.referenceResolution.x / Screen.width;
        width *= refWidth;

        float cellWidth = width / 2 - group.spacing.x * 3;
        float cellWidthRatioCorrected = cellWidth / resolutionRatio;

        int thumbnailsCount = thumbs.Count;

        // Two thumbnails per row: with 5 thumbnails, a cell height of 100 and a spacing of 10,
        // there are Ceil(5/2) = 3 rows, so the height is 3*100 + 3*10 + 20 = 350.
        _content.sizeDelta = new Vector2(width, group.cellSize.y * Mathf.Ceil(thumbnailsCount / 2f) + group.spacing.y * Mathf.Ceil(thumbnailsCount / 2f) + 20);
        // The background is two cells wide plus three spacings; a y of 0 in sizeDelta leaves its
        // height to its anchors.
        _scrollViewBackground.sizeDelta = new Vector2(group.cellSize.x * 2 + group.spacing.x + 2 * group.spacing.x, 0);

        // Reset so that, if no thumbnail matches the outfit, the final notify reports -1.
        _activeSkinPartToggleButton = -1;
        for (int i = 0; i < thumbnailsCount; i++)
        {
            GameObject renderedSlot = new GameObject("Rendered Slot");

            // Slots are placed 1000 units apart on x (slot i=2 sits at x=3000); all of them have
            // positive x, so they stay clear of the preview slot at x=-1000.
            Vector3 internalPosition = new Vector3((i + 1) * 1000, 0, 0);
            GameObject cameraObject = Instantiate(_skinPartSlotCameraPrefab.gameObject, new Vector3(internalPosition.x, internalPosition.y, -10), Quaternion.identity, renderedSlot.transform);

            SkinpartSlotCamera skinpartCamera = cameraObject.GetComponent<SkinpartSlotCamera>();
            skinpartCamera.Initialise();

            GameObject thumbInstance = thumbs[i].ThumbGameObjectInstance;
            thumbInstance.transform.position = internalPosition;
            thumbInstance.transform.parent = renderedSlot.transform;
            // Moves the thumbnail 10 units down from the camera's x/y position, matching the
            // offset the preview window uses.
            thumbInstance.transform.Translate(new Vector3(0, -10, 0));
            _renderedSlots.Add(renderedSlot);

            GameObject buttonGameObject = Instantiate(_buttonPrefab, _content.transform);
            SkinPartToggleButton skinPartToggleButton = buttonGameObject.GetComponent<SkinPartToggleButton>();
            // The button gets its index, the thumbnail, this controller, and the camera's render
            // texture as its image, together with whether the part is already owned.
            skinPartToggleButton.InitialiseSkinPartToggleButton(i, thumbs[i], this, skinpartCamera.RenderTexture, SingletonBase<SkinManager>.Instance.HasSkinPart(thumbs[i].Id, thumbs[i].skinGroup));

            if (_preview.OutFit.SkinsetGroupToSkinsetID.ContainsKey(thumbs[i].skinGroup))
            {
                // The part that the preview outfit wears for this group becomes active, and its
                // click is invoked so that the button's own click handling runs for it.
                if (_preview.OutFit.SkinsetGroupToSkinsetID[thumbs[i].skinGroup] == thumbs[i].Id)
                {
                    _activeSkinPartToggleButton = i;
                    skinPartToggleButton.GetComponent<Button>().onClick.Invoke();
                }
            }
        }

        // Raised once after the loop, so listeners see the final active index, or -1 if nothing
        // matched.
        NotifySkinPartToggleButtonOnClick();
    }

    public void SetSkinPartToggleActive(int buttonID, SkinGroups skinGroups, string skinPartID, SkinUnlockType skinUnlockType)
    {
        // Assigns through the property so OnSkinPartToggleButtonOnClick fires with the new index.
        ActiveSkinPartToggleButton = buttonID;
        _preview.UpdatePreviewGameObject(skinGroups, skinPartID);

        // An unowned part shows the action button for its unlock type; an owned one hides the
        // action buttons.
        if (SingletonBase<SkinManager>.Instance.HasSkinPart(skinPartID, skinGroups) == false)
        {
            _actionButtonController.ShowButton(skinUnlockType, skinGroups, skinPartID);
        }
        else
        {
            _actionButtonController.HideActionButtons();
        }
    }

    public bool IsToggleActive(int toggleID)
    {
        // Compares with the backing field, so during a refresh it reflects the index set before
        // the click is invoked.
        return _activeSkinPartToggleButton == toggleID;
    }

    void NotifySkinPartToggleButtonOnClick()
    {
        if (OnSkinPartToggleButtonOnClick != null)
        {
            OnSkinPartToggleButtonOnClick(_activeSkinPartToggleButton);
        }
    }
    #endregion // Public
}
