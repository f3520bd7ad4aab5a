// Stand-in for the Unity engine (UnityEngine.UI): CanvasScaler and GridLayoutGroup (settings only; no layout pass runs).

namespace UnityEngine.UI
{
    /// <summary>
    /// Scales a canvas to the screen; keeps the resolution the UI was designed for.
    /// </summary>
    public class CanvasScaler : MonoBehaviour
    {
        /// <summary>The resolution the UI was designed for.</summary>
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }

    /// <summary>
    /// Arranges children in a grid of equal cells.
    /// </summary>
    public class GridLayoutGroup : MonoBehaviour
    {
        /// <summary>Size of each cell.</summary>
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

        /// <summary>Space between cells.</summary>
        public Vector2 spacing { get; set; } = Vector2.zero;
    }
}
