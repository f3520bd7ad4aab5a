using UnityEngine;

public partial class NewGoalEffect
{
    /// <summary>
    /// Local position of the goal explosion when first found.
    /// </summary>
    Vector3 origPos;
}
