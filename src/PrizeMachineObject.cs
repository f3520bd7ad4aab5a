using UnityEngine;

/// <summary>
/// A node of the prize machine's tree: a prize, or a list of them. Weight is its chance against
/// its siblings.
/// </summary>
public abstract class PrizeMachineObject : ScriptableObject
{
    public enum PrizeMachinePrizeType
    {
        List,
        Coin,
        Character,
        Arena,
        UpgradePoint,
        SkinPart
    }

    [SerializeField]
    private PrizeMachinePrizeType prizeType;

    [SerializeField]
    private int weight;

    /// <summary>
    /// Must match the subclass: List for PrizeMachineComposite, and so on.
    /// </summary>
    public PrizeMachinePrizeType PrizeType
    {
        get { return prizeType; }
    }

    public int Weight
    {
        get { return weight; }
    }

    /// <summary>
    /// A short text naming the prize, for logs and analytics.
    /// </summary>
    public abstract string GetPrize();
}
