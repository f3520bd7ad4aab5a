/*
 * Prize asset for one skin part of one car, drawable only while that car is owned. It counts as
 * owned once its id and group are stored.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PrizeMachineItemSkinPart", menuName = "Prizes/PrizeMachineItemSkinPart")]
public class PrizeMachineItemSkinPart : PrizeMachineObject
{
    [SerializeField]
    private string skinID;

    [SerializeField]
    CarID character;

    [SerializeField]
    private SkinGroups skinGroup;

    public string SkinID
    {
        get
        {
            return skinID;
        }
    }

    public CarID Character
    {
        get
        {
            return character;
        }
    }

    public SkinGroups SkinGroup
    {
        get
        {
            return skinGroup;
        }
    }

    public override string GetPrize()
    {
        // The skin id followed by the group name is also the key stored in UnlockedParts.
        return "SkinPart:" + skinID + skinGroup.ToString();
    }
}
