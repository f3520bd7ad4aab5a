// Stand-in for the Unity engine (UnityEngine.UI): Button and ScrollRect (no input device; a click is an onClick.Invoke).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// A button that raises onClick when clicked.
    /// </summary>
    public class Button : MonoBehaviour
    {
        /// <summary>Whether it accepts input; true by default.</summary>
        public bool interactable { get; set; } = true;

        /// <summary>Whether it accepts input.</summary>
        public bool IsInteractable() => interactable;

        /// <summary>Raised when the button is clicked.</summary>
        public UnityEvent onClick { get; set; } = new UnityEvent();

        /// <summary>The sprites of its states (kept; nothing is drawn).</summary>
        public SpriteState spriteState { get; set; }
    }

    /// <summary>The sprites a button shows in its states.</summary>
    public struct SpriteState
    {
        /// <summary>The sprite while pressed.</summary>
        public Sprite pressedSprite { get; set; }
    }

    /// <summary>
    /// A scrolling view over a content RectTransform. Nothing scrolls by itself; its settings are kept.
    /// </summary>
    public class ScrollRect : MonoBehaviour
    {
        /// <summary>The scrolled content.</summary>
        public RectTransform content { get; set; }

        /// <summary>Whether it scrolls vertically.</summary>
        public bool vertical { get; set; } = true;

        /// <summary>Horizontal scroll position, 0 (left) to 1 (right).</summary>
        public float horizontalNormalizedPosition { get; set; }

        /// <summary>Vertical scroll position, 0 (bottom) to 1 (top).</summary>
        public float verticalNormalizedPosition { get; set; }
    }
}
