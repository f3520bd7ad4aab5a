/*
 * Prize asset naming one level; granting it stores that level id among the player's open levels,
 * which then marks the prize as owned.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PrizeMachineItemArena", menuName = "Prizes/PrizeMachineItemArena")]
public class PrizeMachineItemArena : PrizeMachineObject
{
    [SerializeField]
    private LevelID arena;

    public LevelID Arena
    {
        get
        {
            return arena;
        }
    }

    public override string GetPrize()
    {
        return "Arena:" + arena.ToString();
    }
}
