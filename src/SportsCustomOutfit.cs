using System;
using System.Collections.Generic;

/// <summary>
/// The skin part a character wears in each skin group; a group missing from the map wears its
/// default part.
/// </summary>
[Serializable]
public class SportsCustomOutfit
{
    public Dictionary<SkinGroups, string> SkinsetGroupToSkinsetID = new Dictionary<SkinGroups, string>();

    /// <summary>
    /// An outfit with no part chosen.
    /// </summary>
    public SportsCustomOutfit()
    {
    }

    /// <summary>
    /// A copy of another outfit.
    /// </summary>
    public SportsCustomOutfit(SportsCustomOutfit other)
    {
        SkinsetGroupToSkinsetID = new Dictionary<SkinGroups, string>(other.SkinsetGroupToSkinsetID);
    }
}
