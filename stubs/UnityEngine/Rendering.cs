// Stand-in for the Unity engine (UnityEngine): cameras, canvases, particle systems, animators and renderers as data holders (nothing is drawn).

namespace UnityEngine
{
    /// <summary>
    /// A camera. Nothing is rendered; its settings are kept.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        /// <summary>The texture it renders into, or null for the screen.</summary>
        [field: SerializeField] public RenderTexture targetTexture { get; set; }
    }

    /// <summary>
    /// How a Canvas is placed.
    /// </summary>
    public enum RenderMode
    {
        /// <summary>Over everything, in screen space.</summary>
        ScreenSpaceOverlay = 0,
        /// <summary>In front of a camera.</summary>
        ScreenSpaceCamera = 1,
        /// <summary>In the world like any object.</summary>
        WorldSpace = 2
    }

    /// <summary>
    /// The root of a UI hierarchy; keeps its placement and sorting settings.
    /// </summary>
    public sealed class Canvas : Behaviour
    {
        /// <summary>How the canvas is placed.</summary>
        [field: SerializeField] public RenderMode renderMode { get; set; }

        /// <summary>The camera for ScreenSpaceCamera mode.</summary>
        [field: SerializeField] public Camera worldCamera { get; set; }

        /// <summary>Sorting layer name.</summary>
        [field: SerializeField] public string sortingLayerName { get; set; } = "Default";

        /// <summary>Order within the sorting layer.</summary>
        [field: SerializeField] public int sortingOrder { get; set; }
    }

    /// <summary>
    /// Fades and locks a group of UI elements together.
    /// </summary>
    public sealed class CanvasGroup : Behaviour
    {
        /// <summary>Opacity of the group, 0 to 1.</summary>
        [field: SerializeField] public float alpha { get; set; } = 1f;

        /// <summary>Whether the elements in the group accept input.</summary>
        [field: SerializeField] public bool interactable { get; set; } = true;
    }

    /// <summary>
    /// A particle effect. No particles are simulated; whether it plays and emits is kept.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private bool _playing;

        /// <summary>Length of one cycle in seconds (obsolete API, kept as the scripts use it).</summary>
        [field: SerializeField] public float duration { get; set; } = 5f;

        /// <summary>Whether new particles are emitted (obsolete API, kept as the scripts use it).</summary>
        [field: SerializeField] public bool enableEmission { get; set; } = true;

        /// <summary>Starts playing; does nothing on an inactive object, as in Unity.</summary>
        public void Play()
        {
            if (gameObject.activeInHierarchy)
                _playing = true;
        }

        /// <summary>Stops playing.</summary>
        public void Stop()
        {
            _playing = false;
        }
    }

    /// <summary>
    /// Drives animations from triggers. No animation runs; the last trigger set is kept.
    /// </summary>
    public class Animator : Behaviour
    {
        /// <summary>The last trigger set, or null.</summary>
        public string LastTrigger { get; private set; }

        /// <summary>Sets a trigger parameter.</summary>
        public void SetTrigger(string name)
        {
            LastTrigger = name;
        }
    }

    /// <summary>
    /// Base of the renderers: keeps sorting settings.
    /// </summary>
    public class Renderer : Component
    {
        /// <summary>Whether it is drawn.</summary>
        [field: SerializeField] public bool enabled { get; set; } = true;

        /// <summary>Sorting layer name.</summary>
        [field: SerializeField] public string sortingLayerName { get; set; } = "Default";

        /// <summary>Order within the sorting layer.</summary>
        [field: SerializeField] public int sortingOrder { get; set; }
    }

    /// <summary>
    /// Draws a trail behind a moving object.
    /// </summary>
    public sealed class TrailRenderer : Renderer
    {
        /// <summary>How long a trail point lives, in seconds.</summary>
        [field: SerializeField] public float time { get; set; } = 5f;
    }

    /// <summary>
    /// Draws a line through points in its local space.
    /// </summary>
    public sealed class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] _positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        /// <summary>Number of points; growing adds zero points, shrinking drops the last ones.</summary>
        public int positionCount
        {
            get => _positions.Length;
            set
            {
                Vector3[] p = new Vector3[Mathf.Max(0, value)];
                System.Array.Copy(_positions, p, Mathf.Min(p.Length, _positions.Length));
                _positions = p;
            }
        }

        /// <summary>Sets the first points from positions (at most positionCount of them).</summary>
        public void SetPositions(Vector3[] positions)
        {
            Vector3[] p = (Vector3[])_positions.Clone();
            System.Array.Copy(positions, p, Mathf.Min(p.Length, positions.Length));
            _positions = p;
        }
    }
}
