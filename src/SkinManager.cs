using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The skin parts of every car, what the player owns and the outfits each player has put together.
/// A part is owned when PlayerData.UnlockedParts holds its SkinID followed by its group's name.
/// </summary>
public class SkinManager : SingletonBase<SkinManager>
{
    /// <summary>
    /// One skin part of a car. In the catalogue it describes the part; handed out by GetThumbnails
    /// it also carries the built model of the part.
    /// </summary>
    [Serializable]
    public class SkinThumbnail
    {
        public CarID Character;
        public SkinGroups skinGroup;
        public string Id;
        public SkinUnlockType UnlockType;
        [NonSerialized]
        public GameObject ThumbGameObjectInstance;
    }

    [SerializeField]
    private List<SkinThumbnail> _catalogue = new List<SkinThumbnail>();

    /// <summary>
    /// The save key of the outfit each working copy was made from.
    /// </summary>
    private readonly Dictionary<SportsCustomOutfit, string> _copyKeys = new Dictionary<SportsCustomOutfit, string>();

    /// <summary>
    /// A working copy of the saved outfit of this car and player, for trying parts on.
    /// </summary>
    public SportsCustomOutfit GetCustomOufit(CarID character, bool isPlayer1)
    {
        string key = ((int)character) + (isPlayer1 ? "_p1" : "_p2");
        SportsCustomOutfit copy = new SportsCustomOutfit(GetSavedOutfit(key));
        _copyKeys[copy] = key;
        return copy;
    }

    /// <summary>
    /// Puts the part on a working outfit from GetCustomOufit. An owned part is also saved into the
    /// outfit the copy was made from; an unowned part is only tried on.
    /// </summary>
    public void UpdateOutfit(SportsCustomOutfit outfit, SkinGroups group, string skinId, bool isPlayer1)
    {
        outfit.SkinsetGroupToSkinsetID[group] = skinId;
        if (!HasSkinPart(skinId, group))
        {
            Debug.Log((isPlayer1 ? "P1" : "P2") + " tries on " + skinId + " " + group + " (not owned, not saved)");
            return;
        }
        string key;
        if (_copyKeys.TryGetValue(outfit, out key))
        {
            GetSavedOutfit(key).SkinsetGroupToSkinsetID[group] = skinId;
            GameManager.Instance.SaveGame();
        }
    }

    /// <summary>
    /// The parts of this car and group, each with a freshly built model that shows only that part.
    /// </summary>
    public List<SkinThumbnail> GetThumbnails(CarID character, SkinGroups group)
    {
        List<SkinGroups> hidden = new List<SkinGroups>();
        foreach (SkinGroups g in Enum.GetValues(typeof(SkinGroups)))
        {
            if (g != group)
            {
                hidden.Add(g);
            }
        }

        List<SkinThumbnail> thumbs = new List<SkinThumbnail>();
        foreach (SkinThumbnail part in _catalogue)
        {
            if (part.Character == character && part.skinGroup == group)
            {
                thumbs.Add(new SkinThumbnail
                {
                    Character = part.Character,
                    skinGroup = part.skinGroup,
                    Id = part.Id,
                    UnlockType = part.UnlockType,
                    ThumbGameObjectInstance = GameManager.Instance.GetThumbnail((int)character, true, -1, hidden, true, null, part.Id, true, "UI", 5)
                });
            }
        }
        return thumbs;
    }

    public bool HasSkinPart(string skinId, SkinGroups group)
    {
        return GameManager.Instance.PlayerData.UnlockedParts.Contains(skinId + group.ToString());
    }

    SportsCustomOutfit GetSavedOutfit(string key)
    {
        Dictionary<string, SportsCustomOutfit> outfits = GameManager.Instance.PlayerData.CustomOutfits;
        SportsCustomOutfit outfit;
        if (!outfits.TryGetValue(key, out outfit))
        {
            outfit = new SportsCustomOutfit();
            outfits.Add(key, outfit);
        }
        return outfit;
    }
}
