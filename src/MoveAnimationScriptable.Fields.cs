using UnityEngine;

public partial class MoveAnimationScriptable
{
    /// <summary>
    /// The point the move is measured against (world position).
    /// </summary>
    [SerializeField]
    private Vector3 _endPoint;
}
