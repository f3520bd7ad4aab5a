/*
 * Prize asset that groups other prize assets, walked recursively by ContentProvider when choosing
 * drawable prizes and checking ownership; GetPrize labels it by asset name.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "PrizeMachineComposite", menuName = "Prizes/PrizeMachineComposite")]
public class PrizeMachineComposite : PrizeMachineObject
{
    [SerializeField]
    private List<PrizeMachineObject> listOfPrizeObjects;

    public List<PrizeMachineObject> ListOfPrizeObjects
    {
        get
        {
            return listOfPrizeObjects;
        }
    }

    public override string GetPrize()
    {
        return "List:" + base.name;
    }
}
