// Stand-in for the Unity engine (UnityEngine): the assets Texture, RenderTexture and Sprite (data only, nothing is drawn).
namespace UnityEngine
{
    /// <summary>
    /// An image in memory: only its size is kept.
    /// </summary>
    public class Texture : Object
    {
        /// <summary>A texture of the given size in pixels.</summary>
        public Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Width in pixels.</summary>
        public int width { get; set; }

        /// <summary>Height in pixels.</summary>
        public int height { get; set; }
    }

    /// <summary>
    /// A texture a camera renders into.
    /// </summary>
    public class RenderTexture : Texture
    {
        /// <summary>A render texture of the given size and depth-buffer bits.</summary>
        public RenderTexture(int width, int height, int depth) : base(width, height)
        {
            this.depth = depth;
        }

        /// <summary>Depth-buffer precision in bits.</summary>
        public int depth { get; set; }
    }

    /// <summary>
    /// A 2D image used by UI Images.
    /// </summary>
    public sealed class Sprite : Object
    {
        /// <summary>The stand-in's constructor: a sprite named name, width by height pixels, without a texture.</summary>
        public Sprite(string name, float width, float height)
        {
            this.name = name;
            rect = new Rect(0f, 0f, width, height);
        }

        /// <summary>Where the sprite lies in its texture, in pixels.</summary>
        public Rect rect { get; }
    }
}
