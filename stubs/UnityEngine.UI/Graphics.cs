// Stand-in for the Unity engine (UnityEngine.UI): the graphics Graphic, MaskableGraphic, Image, RawImage and Text (data only, nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Base of the visible UI elements.
    /// </summary>
    public abstract class Graphic : UIBehaviour
    {
        /// <summary>Tint colour, white by default.</summary>
        [field: SerializeField] public virtual Color color { get; set; } = Color.white;

        /// <summary>The element's RectTransform.</summary>
        public RectTransform rectTransform => GetComponent<RectTransform>();
    }

    /// <summary>
    /// A graphic that a mask can clip.
    /// </summary>
    public abstract class MaskableGraphic : Graphic
    {
    }

    /// <summary>
    /// Shows a Sprite.
    /// </summary>
    public class Image : MaskableGraphic
    {
        /// <summary>The sprite shown.</summary>
        [field: SerializeField] public Sprite sprite { get; set; }

        /// <summary>Sizes the element to the sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            if (sprite == null)
                return;
            rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    /// <summary>
    /// Shows a Texture.
    /// </summary>
    public class RawImage : MaskableGraphic
    {
        /// <summary>The texture shown.</summary>
        [field: SerializeField] public Texture texture { get; set; }
    }

    /// <summary>
    /// Shows a string.
    /// </summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] private string _text = "";

        /// <summary>The string shown; null is kept as "".</summary>
        public virtual string text
        {
            get => _text;
            set => _text = value ?? "";
        }
    }
}
