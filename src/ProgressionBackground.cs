using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The picture behind a progression tree, sized to cover the scrolled content.
/// </summary>
public class ProgressionBackground : MonoBehaviour
{
    /// <summary>
    /// Sizes the background to cover the scroll rect's content.
    /// </summary>
    public void InitProgressionBackground(ScrollRect scrollRect)
    {
        if (scrollRect == null || scrollRect.content == null)
        {
            Debug.LogWarning("ProgressionBackground: no scroll content to cover");
            return;
        }
        GetComponent<RectTransform>().sizeDelta = scrollRect.content.sizeDelta;
    }
}
