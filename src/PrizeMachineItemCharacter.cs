/*
 * Prize asset naming one car; granting it stores the car id among open cars, which also makes that
 * car's upgrade-point and skin prizes available.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PrizeMachineItemCharacter", menuName = "Prizes/PrizeMachineItemCharacter")]
public class PrizeMachineItemCharacter : PrizeMachineObject
{
    [SerializeField]
    private CarID character;

    public CarID Character
    {
        get
        {
            return character;
        }
    }

    public override string GetPrize()
    {
        return "Character:" + character.ToString();
    }
}
