/*
 * Prize asset holding a coin amount added to the player's coins on grant; coin prizes never count
 * as owned, so they stay drawable.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PrizeMachineItemCoins", menuName = "Prizes/PrizeMachineItemCoins")]
public class PrizeMachineItemCoins : PrizeMachineObject
{
    [SerializeField]
    private int coinAmount;

    public int CoinAmount
    {
        get
        {
            return coinAmount;
        }
    }

    public override string GetPrize()
    {
        return "Coins:" + coinAmount.ToString();
    }
}
