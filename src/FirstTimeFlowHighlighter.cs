using UnityEngine;

/// <summary>
/// The pointer of the first-time flow: it shows the player what to tap next.
/// </summary>
public class FirstTimeFlowHighlighter : SingletonBase<FirstTimeFlowHighlighter>
{
    [SerializeField]
    private GameObject _pointer;

    [SerializeField]
    private float _distance = 100f;

    /// <summary>
    /// The object pointed at, or null.
    /// </summary>
    public GameObject Target { get; private set; }

    /// <summary>
    /// Shows the pointer beside the target: direction (in canvas units, e.g. (-1, 0) for the left)
    /// is the side it sits on, offset adds to its distance. No direction puts it on the target.
    /// </summary>
    public void Highlight(GameObject target, Vector2 direction = default(Vector2), int offset = 0)
    {
        Target = target;
        Vector3 side = new Vector3(direction.x, direction.y, 0f) * (_distance + offset);
        _pointer.transform.position = target.transform.position + side;
        _pointer.SetActive(true);
    }

    /// <summary>
    /// Hides the pointer.
    /// </summary>
    public void ResetHighlight()
    {
        Target = null;
        _pointer.SetActive(false);
    }
}
