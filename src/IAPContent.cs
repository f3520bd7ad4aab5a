using System;
using System.Collections.Generic;

/// <summary>
/// What one part of a store product gives the player.
/// </summary>
[Serializable]
public class IAPContent
{
    public int Coins;
    public int Tickets;

    /// <summary>
    /// Fills the tickets up to the maximum.
    /// </summary>
    public bool RefillTickets;

    /// <summary>
    /// Raises the ticket maximum by this much.
    /// </summary>
    public int MaxTickets;

    public CarID[] Cars;
    public LevelID[] Levels;

    /// <summary>
    /// Skins given with every part group.
    /// </summary>
    public List<string> SkinIDs;
}
