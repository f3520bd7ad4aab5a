// Stand-in for the Unity engine (UnityEngine.UI): the graphics Graphic, Image, RawImage and Text (data only, nothing is drawn).

namespace UnityEngine.UI
{
    /// <summary>
    /// Base of the visible UI elements.
    /// </summary>
    public abstract class Graphic : MonoBehaviour
    {
        /// <summary>Tint colour, white by default.</summary>
        public Color color { get; set; } = Color.white;
    }

    /// <summary>
    /// Shows a Sprite.
    /// </summary>
    public class Image : Graphic
    {
        /// <summary>The sprite shown.</summary>
        public Sprite sprite { get; set; }

        /// <summary>Sizes the element to the sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            if (sprite == null)
                return;
            GetComponent<RectTransform>().sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    /// <summary>
    /// Shows a Texture.
    /// </summary>
    public class RawImage : Graphic
    {
        /// <summary>The texture shown.</summary>
        public Texture texture { get; set; }
    }

    /// <summary>
    /// Shows a string.
    /// </summary>
    public class Text : Graphic
    {
        private string _text = "";

        /// <summary>The string shown; null is kept as "".</summary>
        public string text
        {
            get => _text;
            set => _text = value ?? "";
        }
    }
}
