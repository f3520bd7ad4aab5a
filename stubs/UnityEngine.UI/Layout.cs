// Stand-in for the Unity engine (UnityEngine.UI): CanvasScaler and the layout groups (settings only; no layout pass runs).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Scales a canvas to the screen; keeps the resolution the UI was designed for.
    /// </summary>
    public class CanvasScaler : UIBehaviour
    {
        /// <summary>The resolution the UI was designed for.</summary>
        [field: SerializeField] public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }

    /// <summary>
    /// Base of the components that arrange their children.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    /// <summary>
    /// Arranges children in a grid of equal cells.
    /// </summary>
    public class GridLayoutGroup : LayoutGroup
    {
        /// <summary>Size of each cell.</summary>
        [field: SerializeField] public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

        /// <summary>Space between cells.</summary>
        [field: SerializeField] public Vector2 spacing { get; set; } = Vector2.zero;
    }
}
