/*
 * Prize asset granting upgrade points to one car, drawable only while that car is owned. It counts
 * as owned once the car needs fewer points than it grants.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PrizeMachineItemUpgradePoint", menuName = "Prizes/PrizeMachineItemUpgradePoint")]
public class PrizeMachineItemUpgradePoint : PrizeMachineObject
{

    [SerializeField]
    CarID character;

    [SerializeField]
    int upgradePointAmount;

    public CarID Character
    {
        get
        {
            return character;
        }
    }

    public int UpgradePointAmount
    {
        get
        {
            return upgradePointAmount;
        }
    }

    public override string GetPrize()
    {
        return "UpgradePoints:" + character.ToString() + ":" + upgradePointAmount.ToString();
    }
}
