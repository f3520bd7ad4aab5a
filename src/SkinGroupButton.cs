using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tab of the outfit editor; its index among the tabs is its SkinGroups value. A tap shows that
/// group's parts; the tab marks itself while it is the active one.
/// </summary>
[RequireComponent(typeof(Button))]
public class SkinGroupButton : MonoBehaviour
{
    [SerializeField]
    private GameObject _selectedMark;

    private int _id;
    private CustomSkinMenuController _controller;

    public void InitialiseSkinGroupToggleButton(int id)
    {
        _id = id;
        if (_controller != null)
        {
            _controller.OnSkinGroupToggleOnClick -= OnActiveToggleChanged;
        }
        _controller = GetComponentInParent<CustomSkinMenuController>();
        _controller.OnSkinGroupToggleOnClick += OnActiveToggleChanged;

        Button button = GetComponent<Button>();
        button.onClick.RemoveListener(OnClick);
        button.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// Makes this tab active and shows its group's parts.
    /// </summary>
    public void OnClick()
    {
        _controller.ActiveSkinGroupToggle = _id;
        _controller.SkinGroup = (SkinGroups)_id;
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
            _controller.OnSkinGroupToggleOnClick -= OnActiveToggleChanged;
        }
    }
}
