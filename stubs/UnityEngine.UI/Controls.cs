// Stand-in for the Unity engine (UnityEngine.UI): Selectable, Button and ScrollRect (no input device; a click is an onClick.Invoke).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Base of the UI elements that take input.
    /// </summary>
    public class Selectable : UIBehaviour
    {
        /// <summary>Whether it accepts input; true by default.</summary>
        [field: SerializeField] public bool interactable { get; set; } = true;

        /// <summary>Whether it accepts input.</summary>
        public virtual bool IsInteractable() => interactable;
    }

    /// <summary>
    /// A button that raises onClick when clicked.
    /// </summary>
    public class Button : Selectable
    {
        /// <summary>
        /// The event type of onClick.
        /// </summary>
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        /// <summary>Raised when the button is clicked.</summary>
        public ButtonClickedEvent onClick
        {
            get => _onClick;
            set => _onClick = value;
        }
    }

    /// <summary>
    /// A scrolling view over a content RectTransform. Nothing scrolls by itself; its settings are kept.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        /// <summary>The scrolled content.</summary>
        [field: SerializeField] public RectTransform content { get; set; }

        /// <summary>Whether it scrolls vertically.</summary>
        [field: SerializeField] public bool vertical { get; set; } = true;

        /// <summary>Horizontal scroll position, 0 (left) to 1 (right).</summary>
        [field: SerializeField] public float horizontalNormalizedPosition { get; set; }

        /// <summary>Vertical scroll position, 0 (bottom) to 1 (top).</summary>
        [field: SerializeField] public float verticalNormalizedPosition { get; set; }
    }
}
