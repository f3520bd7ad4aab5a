using UnityEngine;

public partial class DistanceMover
{
    /// <summary>
    /// Offset from this object's start position to the point it moves toward and away from.
    /// </summary>
    public Vector2 anchor;

    /// <summary>
    /// Offset from the target's start position to the point its distance is measured from; must not
    /// be zero.
    /// </summary>
    public Vector2 targetAnchor;

    private Vector2 _anchorLocalPosition;
    private Vector2 _targetAnchorLocalPosition;
    private Vector2 _unit;
}
