// Stand-in for the Unity engine (UnityEngine): cameras, canvases, particle systems, animators and renderers as data holders (nothing is drawn).

namespace UnityEngine
{
    /// <summary>
    /// A camera. Nothing is rendered; its settings are kept.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        /// <summary>The texture it renders into, or null for the screen.</summary>
        public RenderTexture targetTexture { get; set; }
    }

    /// <summary>
    /// How a Canvas is placed.
    /// </summary>
    public enum RenderMode
    {
        /// <summary>Over everything, in screen space.</summary>
        ScreenSpaceOverlay = 0,
        /// <summary>In front of a camera.</summary>
        ScreenSpaceCamera = 1
    }

    /// <summary>
    /// The root of a UI hierarchy; keeps its placement and sorting settings.
    /// </summary>
    public sealed class Canvas : Behaviour
    {
        /// <summary>How the canvas is placed.</summary>
        public RenderMode renderMode { get; set; }

        /// <summary>The camera for ScreenSpaceCamera mode.</summary>
        public Camera worldCamera { get; set; }

        /// <summary>Sorting layer name.</summary>
        public string sortingLayerName { get; set; } = "Default";

        /// <summary>Order within the sorting layer.</summary>
        public int sortingOrder { get; set; }
    }

    /// <summary>
    /// Fades and locks a group of UI elements together.
    /// </summary>
    public sealed class CanvasGroup : Behaviour
    {
        /// <summary>Opacity of the group, 0 to 1.</summary>
        public float alpha { get; set; } = 1f;

        /// <summary>Whether the elements in the group accept input.</summary>
        public bool interactable { get; set; } = true;
    }

    /// <summary>
    /// A particle effect. No particles are simulated; whether it plays and emits is kept.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        /// <summary>Length of one cycle in seconds.</summary>
        public float duration { get; set; } = 5f;

        /// <summary>Whether new particles are emitted.</summary>
        public bool enableEmission { get; set; } = true;

        /// <summary>Whether it plays.</summary>
        public bool isPlaying { get; private set; }

        /// <summary>Starts playing; does nothing on an inactive object, as in Unity.</summary>
        public void Play()
        {
            if (gameObject.activeInHierarchy)
                isPlaying = true;
        }

        /// <summary>Stops playing.</summary>
        public void Stop()
        {
            isPlaying = false;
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
    /// Draws a trail behind a moving object; keeps its sorting settings.
    /// </summary>
    public sealed class TrailRenderer : Component
    {
        /// <summary>Sorting layer name.</summary>
        public string sortingLayerName { get; set; } = "Default";

        /// <summary>Order within the sorting layer.</summary>
        public int sortingOrder { get; set; }
    }

    /// <summary>
    /// Draws a line through points in its local space.
    /// </summary>
    public sealed class LineRenderer : Component
    {
        private Vector3[] _positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        /// <summary>Sets the first points from positions (at most as many as the line has).</summary>
        public void SetPositions(Vector3[] positions)
        {
            Vector3[] p = (Vector3[])_positions.Clone();
            System.Array.Copy(positions, p, Mathf.Min(p.Length, positions.Length));
            _positions = p;
        }
    }
}
