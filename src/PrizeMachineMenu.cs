/*
 * Declares no members; all behaviour comes from the generic Menu base.
 */
using UnityEngine;

public class PrizeMachineMenu : Menu<PrizeMachineMenu>
{
   
}
