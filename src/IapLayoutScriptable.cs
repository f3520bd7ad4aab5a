using UnityEngine;

/// <summary>
/// The shop's layout: one anchor rectangle per slot.
/// </summary>
[CreateAssetMenu(fileName = "IapLayout", menuName = "IAP/IapLayoutScriptable")]
public class IapLayoutScriptable : ScriptableObject
{
    [SerializeField]
    private AnchorPoints[] _anchorPoints;

    public AnchorPoints[] AnchorPoints
    {
        get { return _anchorPoints; }
    }
}
