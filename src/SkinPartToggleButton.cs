using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A cell of the outfit editor's grid: shows one part's rendered thumbnail and whether it is owned.
/// A tap selects the part; the cell marks itself while it is the selected one.
/// </summary>
[RequireComponent(typeof(Button))]
public class SkinPartToggleButton : MonoBehaviour
{
    [SerializeField]
    private RawImage _thumbnail;

    [SerializeField]
    private GameObject _lockedMark;

    [SerializeField]
    private GameObject _selectedMark;

    private int _id;
    private SkinManager.SkinThumbnail _thumb;
    private CustomSkinMenuController _controller;

    public void InitialiseSkinPartToggleButton(int id, SkinManager.SkinThumbnail thumb, CustomSkinMenuController controller, RenderTexture texture, bool owned)
    {
        _id = id;
        _thumb = thumb;
        _controller = controller;
        _thumbnail.texture = texture;
        if (_lockedMark != null)
        {
            _lockedMark.SetActive(!owned);
        }

        _controller.OnSkinPartToggleButtonOnClick -= OnActiveToggleChanged;
        _controller.OnSkinPartToggleButtonOnClick += OnActiveToggleChanged;
        OnActiveToggleChanged(-1);

        Button button = GetComponent<Button>();
        button.onClick.RemoveListener(OnClick);
        button.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// Selects this part in the editor.
    /// </summary>
    public void OnClick()
    {
        _controller.SetSkinPartToggleActive(_id, _thumb.skinGroup, _thumb.Id, _thumb.UnlockType);
    }

    void OnActiveToggleChanged(int activeToggleID)
    {
        if (_selectedMark != null)
        {
            _selectedMark.SetActive(activeToggleID == _id);
        }
    }

    void OnDestroy()
    {
        if (_controller != null)
        {
            _controller.OnSkinPartToggleButtonOnClick -= OnActiveToggleChanged;
        }
    }
}
