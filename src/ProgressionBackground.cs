using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The picture behind a progression tree: sized to the scrolled content and moved along with it,
/// by a parallax factor, as the tree scrolls and zooms.
/// </summary>
public class ProgressionBackground : MonoBehaviour
{
    /// <summary>
    /// 1 moves with the tree, less moves slower.
    /// </summary>
    [SerializeField]
    private float _parallax = 1f;

    /// <summary>
    /// Extra size around the content, in content units.
    /// </summary>
    [SerializeField]
    private Vector2 _padding = new Vector2(400f, 400f);

    private ScrollRect _scrollRect;

    /// <summary>
    /// Links the background to the scroll rect's content and sizes it to cover it.
    /// </summary>
    public void InitProgressionBackground(ScrollRect scrollRect)
    {
        _scrollRect = scrollRect;
        if (_scrollRect == null || _scrollRect.content == null)
        {
            Debug.LogWarning("ProgressionBackground: no scroll content to follow");
            return;
        }
        GetComponent<RectTransform>().sizeDelta = _scrollRect.content.sizeDelta + _padding;
        Follow();
    }

    void LateUpdate()
    {
        if (_scrollRect != null && _scrollRect.content != null)
        {
            Follow();
        }
    }

    void Follow()
    {
        Transform content = _scrollRect.content;
        transform.localPosition = content.localPosition * _parallax;
        transform.localScale = content.localScale;
    }
}
