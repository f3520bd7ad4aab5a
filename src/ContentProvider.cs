/*
 * Grants prize-machine rewards to the saved player data and draws random prizes from a weighted
 * tree of prize assets. Init must run first: it caches the player data, moves pending coins into
 * coins and builds the set of prizes already owned. It rebuilds that set whenever a direct-unlock
 * event fires. GetRandomPrize cuts the configured tree down to prizes that are still locked and
 * available, then walks it by weight to one leaf. GivePrize applies that leaf to the player data
 * and adds it to the owned set once it counts as owned. A debug report prints the probability of
 * each branch and leaf.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ContentProvider : SingletonBase<ContentProvider>
{
    [Serializable]
    public class UnavailableItemReward
    {
        public PrizeMachineObject.PrizeMachinePrizeType type;
        public PrizeMachineObject reward;
    }

    [SerializeField]
    private PrizeMachineComposite AllPrizes;

    [SerializeField]
    private PrizeMachineComposite TestPrizes;

    [SerializeField]
    private List<UnavailableItemReward> UnavailableItemRewards;

    /// <summary>
    /// Prizes the player already owns, as judged by CheckForUnlockedObjects; GetLockedPrizes leaves
    /// them out. Null until Init has run.
    /// </summary>
    private HashSet<PrizeMachineObject> UnlockedObjects;

    /// <summary>
    /// Player data cached by Init; CheckForUnlockedObjects reads it, so every ownership check
    /// depends on Init having run.
    /// </summary>
    private Serializer.PlayerDataObject pdo;
    /// <summary>
    /// Observer handles are kept so ReloadLockedItems can remove them before Init registers them
    /// again.
    /// </summary>
    private SportsEventManager.GenericObserver Car_Unlocked_Directly;
    private SportsEventManager.GenericObserver Level_Unlocked_Directly;
    /// <summary>
    /// Cut-down tree of drawable prizes. GetRandomPrize rebuilds it and then walks it downwards, so
    /// after a draw it points at the chosen leaf, not at the root.
    /// </summary>
    private LockedPrize LockedTree;
    /// <summary>
    /// Running sum of leaf probabilities filled by GetProbabilities; CalculateProbabilities sets it
    /// back to zero before each report.
    /// </summary>
    private double totalConProb = 0;
    //Debug tools
    private string debugResult = string.Empty;

    /// <summary>
    /// Must run before any draw or grant, because it sets pdo and UnlockedObjects, which the rest
    /// of the class reads.
    /// </summary>
    public IEnumerator Init()
    {
        pdo = SingletonBase<GameManager>.Instance.PlayerData;

        // Pending coins are added to the balance only when positive; in every case pendingCoins
        // ends at zero, so a negative value is dropped without touching coins.
        if (pdo.pendingCoins > 0)
        {
            pdo.coins += pdo.pendingCoins;
            pdo.pendingCoins = 0;
        }
        else
        {
            pdo.pendingCoins = 0;
        }

        // Needs pdo, set above, because the ownership checks read it.
        GetUnlockedItems();

        if (Debug.isDebugBuild)
        {
            var printstring = "All unlocked Objects\n";
            foreach (var item in UnlockedObjects)
            {
                printstring += item.GetPrize() + "\n";
            }
            Debug.Log(printstring);
        }

        // Either direct-unlock event rebuilds the owned set from the current player data.
        Car_Unlocked_Directly = SportsEventManager.AddObserver(() => "ContentProvider", (SportsEvent se) =>
        {
            GetUnlockedItems();
        }, SportsEvents.Car_Unlocked_Directly);

        Level_Unlocked_Directly = SportsEventManager.AddObserver(() => "ContentProvider", (SportsEvent se) =>
        {
            GetUnlockedItems();
        }, SportsEvents.Level_Unlocked_Directly);

        yield return null;
    }

    /// <summary>
    /// Rebuilds UnlockedObjects from scratch by scanning AllPrizes. In debug builds, from the
    /// second call on, it first logs each prize that is newly owned compared with the previous set;
    /// prizes that dropped out are not logged.
    /// </summary>
    private void GetUnlockedItems()
    {
        if (Debug.isDebugBuild && UnlockedObjects != null)
        {
            var diff = new HashSet<PrizeMachineObject>();

            diff.UnionWith(CheckForUnlockedObjects(AllPrizes));
            diff.ExceptWith(UnlockedObjects);

            // Prints new added unlocks if present
            foreach (var item in diff)
            {
                Debug.Log(item.GetPrize() + " was added");
            }
        }
        UnlockedObjects = new HashSet<PrizeMachineObject>();
        UnlockedObjects.UnionWith(CheckForUnlockedObjects(AllPrizes));
    }

    /// <summary>
    /// Dispatches on PrizeType to the typed overload; any other type, such as List, throws.
    /// Analytics are logged only when the overload reports success. Afterwards only this prize is
    /// checked again. A granted car, level or skin part therefore joins UnlockedObjects and is left
    /// out of later draws. Coins never count as owned, so they stay drawable.
    /// </summary>
    public void GivePrize(PrizeMachineObject prize)
    {
        bool success = false;
        switch (prize.PrizeType)
        {
            case PrizeMachineObject.PrizeMachinePrizeType.Coin:
                // Variable to check if a Prize was given or if something unavailable would have been given instead
                success = GivePrize(prize as PrizeMachineItemCoins);
                break;

            case PrizeMachineObject.PrizeMachinePrizeType.Character:
                success = GivePrize(prize as PrizeMachineItemCharacter);
                break;

            case PrizeMachineObject.PrizeMachinePrizeType.Arena:
                success = GivePrize(prize as PrizeMachineItemArena);
                break;

            case PrizeMachineObject.PrizeMachinePrizeType.UpgradePoint:
                success = GivePrize(prize as PrizeMachineItemUpgradePoint);
                break;

            case PrizeMachineObject.PrizeMachinePrizeType.SkinPart:
                success = GivePrize(prize as PrizeMachineItemSkinPart);
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
        if (success)
        {
            SingletonBase<AnalyticsManager>.Instance.LogEventPrizeMachineAnalytics(AnalyticsManager.PrizeMachineAnalytics.OnPrizeWon,prize.GetPrize());
        }
        var newUnlock = CheckForUnlockedObjects(prize);
        if (newUnlock.Count > 0)
        {
            UnlockedObjects.UnionWith(newUnlock);
            if (Debug.isDebugBuild)
            {
                var unlock = "Unlocked Object: " + prize.GetPrize();
                Debug.Log(unlock);
            }
        }
    }

    /// <summary>
    /// Coins are added directly and always count as success, even in test-prize debug mode.
    /// </summary>
    private bool GivePrize(PrizeMachineItemCoins prize)
    {
        SingletonBase<GameManager>.instance.PlayerData.coins += prize.CoinAmount;
        return true;
    }

    /// <summary>
    /// Car_Gained is raised before the test-mode check. In a debug build with TestPrizes set, the
    /// event still fires, but the car is not stored and false is returned. Car_Unlocked is raised
    /// only when gamePhase is above 29.
    /// </summary>
    private bool GivePrize(PrizeMachineItemCharacter prize)
    {
        SportsEventManager.AddSportsEvent(SportsEvents.Car_Gained, (int)prize.Character);
        if (Debug.isDebugBuild && TestPrizes != null) { return false; }
        SingletonBase<GameManager>.instance.PlayerData.openCarIds.Add((int)prize.Character);
        if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase > 29)
        {
            SportsEventManager.AddSportsEvent(SportsEvents.Car_Unlocked, (int)prize.Character);
        }
        return true;
    }

    /// <summary>
    /// Same pattern as the car overload: the event always fires, and the level id is stored only
    /// outside test mode.
    /// </summary>
    private bool GivePrize(PrizeMachineItemArena prize)
    {
        SportsEventManager.AddSportsEvent(SportsEvents.Level_Gained,(int)prize.Arena);
        if (Debug.isDebugBuild && TestPrizes != null) { return false; }
        SingletonBase<GameManager>.instance.PlayerData.openLevelIds.Add((int)prize.Arena);
        return true;
    }

    /// <summary>
    /// Upgrade points are stored under the car id minus one. For a car whose value is 3 they go to
    /// key 2, which is created on the first grant and added to after that.
    /// </summary>
    private bool GivePrize(PrizeMachineItemUpgradePoint prize)
    {
        SportsEventManager.AddSportsEvent(SportsEvents.Upgrade_Points_Gained, new int[]{((int)prize.Character),prize.UpgradePointAmount});
        if (Debug.isDebugBuild && TestPrizes != null) { return false; }
        if (!SingletonBase<GameManager>.instance.PlayerData.characterUpgradePoints.ContainsKey((int)prize.Character -1))
        {
            SingletonBase<GameManager>.instance.PlayerData.characterUpgradePoints.Add((int)prize.Character - 1, prize.UpgradePointAmount);
        }
        else
        {
            SingletonBase<GameManager>.instance.PlayerData.characterUpgradePoints[(int)prize.Character - 1] += prize.UpgradePointAmount;
        }
        return true;
    }

    /// <summary>
    /// Stores the skin id followed by the group name, the same string CheckForUnlockedObjects looks
    /// up, so a granted part counts as owned.
    /// </summary>
    private bool GivePrize(PrizeMachineItemSkinPart prize)
    {
        SportsEventManager.AddSportsEvent(SportsEvents.Car_Skin_Gained, new string[]{((int)prize.Character).ToString(), prize.SkinID , prize.SkinGroup.ToString() });
        if (Debug.isDebugBuild && TestPrizes != null) { return false; }
        SingletonBase<GameManager>.instance.PlayerData.UnlockedParts.Add(prize.SkinID + prize.SkinGroup);
        return true;
    }

    private void GiveUnavailableReward(PrizeMachineObject.PrizeMachinePrizeType t)
    {
        foreach (var item in UnavailableItemRewards)
        {
            if (item.type == t)
            {
                GivePrize(item.reward);
                break;
            }
        }
    }

    #region Random Prize Logic

    /// <summary>
    /// In a debug build with TestPrizes set, the tree is built from TestPrizes, and GetLockedPrizes
    /// then stops leaving out owned prizes. The loop below goes down from composite to child until
    /// it reaches a leaf.
    /// </summary>
    public PrizeMachineObject GetRandomPrize()
    {
        if (TestPrizes != null && Debug.isDebugBuild)
        {
            debugResult = string.Empty;
            LockedTree = GetLockedPrizes(TestPrizes);
            Debug.Log(debugResult);
        }
        else
        {
            debugResult = string.Empty;
            LockedTree = GetLockedPrizes(AllPrizes);
            if (Debug.isDebugBuild)
            {
                Debug.Log(debugResult);
            }
        }
        PrizeMachineObject found = null;
        // Do until the result is found
        while (found == null)
        {
            // Check if the subtree has more prizes down the tree (Composite)
            if (LockedTree.childs != null)
            {
                // Weight of all "Childs"
                var allWeight = 0;
                for (int i = 0; i < LockedTree.childs.Count; i++)
                {
                    allWeight += LockedTree.childs[i].prize.Weight;
                }
                // Random number between 0 and allWeight
                int rng = UnityEngine.Random.Range(0, allWeight);

                // Subtract the weight of the childs from the random number until its negative, then set the last selected child as the new subtree
                // This will result in a tree-change percentage based on the weights of the childs and the rng and a result (prize) will be found
                for (int i = 0; i < LockedTree.childs.Count; i++)
                {
                    // Random.Range with ints excludes the upper bound, so rng runs from 0 to
                    // allWeight-1. With child weights 3 and 1, allWeight is 4. An rng of 0, 1 or 2
                    // goes negative at the first child, and only 3 reaches the second, giving 3/4
                    // and 1/4.
                    rng -= LockedTree.childs[i].prize.Weight;
                    if (rng < 0)
                    {
                        LockedTree = LockedTree.childs[i];
                        break;
                    }
                }
            }
            else
            {
                // Result found
                found = LockedTree.prize;
            }
        }
        return found;
    }

    // Retrieving a flipped/tree version of the prizes: Every node will have a pointer to a parent and a list of childs (depending on what PrizeMachinePrizeType it is)
    private LockedPrize GetLockedPrizes(PrizeMachineObject ob)
    {
        // Chosen Prize is already unlocked 
        if (UnlockedObjects.Contains(ob) && (TestPrizes == null || !Debug.isDebugBuild))
        {
            // In test mode (a debug build with TestPrizes set) this check is skipped, so owned
            // prizes can be drawn again.
            return null;
        }
        // Null is returned for anything that cannot be drawn, and the composite branch drops null
        // children.
        LockedPrize locked = new LockedPrize();
        switch (ob.PrizeType)
        {
            // If the Item is a Composite its going to retrieve all locked children until it reaches PrizeObjects and chain them together again into a subtree
            // result in a whole tree only containing locked prizes that can still be chosen
            case PrizeMachineObject.PrizeMachinePrizeType.List:
                List<LockedPrize> childs = new List<LockedPrize>();
                for (int i = 0; i < (ob as PrizeMachineComposite).ListOfPrizeObjects.Count; i++)
                {
                    var lp = GetLockedPrizes((ob as PrizeMachineComposite).ListOfPrizeObjects[i]);
                    // Null children are dropped: unlocked, unavailable, or composites with nothing
                    // left. So are children of weight 0, which can never be drawn.
                    if (lp != null && lp.prize.Weight > 0)
                    {
                        childs.Add(lp);
                    }
                }
                // This is needed in the case that every child of a composite is already unlocked, in this case no changes are done to the resulting tree
                // -> this section of the tree will have a weight of 0 and so is never chosen.
                if (childs.Count > 0)
                {
                    // The composite keeps its own Weight, which its parent uses when choosing
                    // between siblings.
                    locked.prize = ob;
                    locked.childs = childs;
                    return locked;
                }
                break;
            case PrizeMachineObject.PrizeMachinePrizeType.Arena:
            case PrizeMachineObject.PrizeMachinePrizeType.Character:
            case PrizeMachineObject.PrizeMachinePrizeType.Coin:
            case PrizeMachineObject.PrizeMachinePrizeType.SkinPart:
            case PrizeMachineObject.PrizeMachinePrizeType.UpgradePoint:
                // Prizes can have additional dependencies outside of this list if they are already unlocked or on the current level.
                if (IsAvailable(ob))
                {
                    locked.prize = ob;
                    // Until the player owns offroad_sheriff, every leaf except the offroad_sheriff
                    // character prize is dropped, so that car is the only prize that can be drawn.
                    if (!SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Contains((int)CarID.offroad_sheriff))
                    {
                        if (locked.prize.PrizeType == PrizeMachineObject.PrizeMachinePrizeType.Character)
                        {
                            return ((locked.prize as PrizeMachineItemCharacter).Character != CarID.offroad_sheriff)? null : locked;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    return locked;
                }
                if (Debug.isDebugBuild)
                {
                    // Gathers the reasons that GetRandomPrize prints in debug builds.
                    debugResult += "Prize: " + ob.GetPrize() + " Not available at the moment\n";
                }
                break;
        }
        return null;
    }

    /// <summary>
    /// Upgrade points and skin parts are available only for a car the player already owns; every
    /// other prize type is always available.
    /// </summary>
    private bool IsAvailable(PrizeMachineObject ob)
    {
        if (ob.PrizeType == PrizeMachineObject.PrizeMachinePrizeType.UpgradePoint)
        {
            return SingletonBase<GameManager>.instance.PlayerData.openCarIds.Contains((int)((ob as PrizeMachineItemUpgradePoint).Character));
        }
        else if (ob.PrizeType == PrizeMachineObject.PrizeMachinePrizeType.SkinPart)
        {
            return SingletonBase<GameManager>.instance.PlayerData.openCarIds.Contains((int)((ob as PrizeMachineItemSkinPart).Character));
        }
        return true;
    }

    // Retrieving all unlocked prizes via checking the Prize classes and comparing them to the currently unlocked prizes
    private HashSet<PrizeMachineObject> CheckForUnlockedObjects(PrizeMachineObject ob)
    {
        // Walks composites recursively and returns only owned leaves; composites themselves are
        // never added, and coins never count as owned.
        var thisSet = new HashSet<PrizeMachineObject>();
        switch (ob.PrizeType)
        {
            case PrizeMachineObject.PrizeMachinePrizeType.List:
                var composite = ob as PrizeMachineComposite;
                foreach (var item in composite.ListOfPrizeObjects)
                {
                    thisSet.UnionWith(CheckForUnlockedObjects(item));
                }
                break;
            case PrizeMachineObject.PrizeMachinePrizeType.Arena:
                var serverobj = ob as PrizeMachineItemArena;
                if (pdo.openLevelIds.Contains((int)serverobj.Arena))
                {
                    thisSet.Add(ob);
                }
                break;
            case PrizeMachineObject.PrizeMachinePrizeType.Character:
                var characterobj = ob as PrizeMachineItemCharacter;
                if (pdo.openCarIds.Contains((int)characterobj.Character))
                {
                    thisSet.Add(ob);
                }
                break;
            case PrizeMachineObject.PrizeMachinePrizeType.Coin:
                break;
            case PrizeMachineObject.PrizeMachinePrizeType.SkinPart:
                var skinobj = ob as PrizeMachineItemSkinPart;
                if (pdo.UnlockedParts.Contains(skinobj.SkinID + skinobj.SkinGroup.ToString()))
                {
                    thisSet.Add(ob);
                }
                break;
            case PrizeMachineObject.PrizeMachinePrizeType.UpgradePoint:
                var pointobj = ob as PrizeMachineItemUpgradePoint;
                // An upgrade-point prize counts as owned once the car needs fewer points than it
                // grants. With 2 missing, a 5-point prize is owned; with 5 missing it stays
                // drawable.
                var missingAmount = SingletonBase<GameManager>.instance.MissingUpgradePointsForCar((int)pointobj.Character);
                if (missingAmount < pointobj.UpgradePointAmount)
                {
                    thisSet.Add(ob);
                }
                break;
            default:
                break;
        }
        return thisSet;
    }
    #endregion

    /// <summary>
    /// Removes both observers first, because Init adds them again.
    /// </summary>
    public void ReloadLockedItems()
    {
        SportsEventManager.RemoveObserver(Level_Unlocked_Directly, SportsEvents.Level_Unlocked_Directly.ToString());
        SportsEventManager.RemoveObserver(Car_Unlocked_Directly, SportsEvents.Car_Unlocked_Directly.ToString());
        StartCoroutine(Init());
    }

    #region Debug
    /// <summary>
    /// Debug report built from AllPrizes, ignoring TestPrizes. It logs the nested probabilities and
    /// the summed leaf probability as a percentage.
    /// </summary>
    public void CalculateProbabilities()
    {
        totalConProb = 0;
        var resultString = "Prize Machine Probabilities: \n";
        LockedTree = GetLockedPrizes(AllPrizes);
        resultString += GetProbabilities(LockedTree);
        resultString += "\nConsecutive sum: " + (totalConProb * 100).ToString("000.00");
        Debug.Log(resultString);
    }

    // Prints the probability of each prize in the xml-format with the depth being shown via more nesting
    private string GetProbabilities(LockedPrize prizes, int depth = 0, float totalWeight = 0, double consecutiveProb = 1)
    {
        string finalString = string.Empty;
        // Probability is a node's weight over the summed weight of its siblings, and CProbability
        // multiplies those along the path. At the root totalWeight is 0, so that division is
        // replaced by 1. Example: under the root, a composite of weight 1 and a leaf of weight 3
        // get 25% and 75%. Two leaves of weight 1 inside the composite each get 50% and a
        // CProbability of 12.50%. The consecutive sum then comes to 100.00.
        if (prizes.prize.PrizeType == PrizeMachineObject.PrizeMachinePrizeType.List)
        {
            var tempProb = prizes.prize.Weight / totalWeight;
            if (totalWeight == 0)
            {
                tempProb = 1;
            }
            if (double.IsInfinity(consecutiveProb)) // First value -> need base value for consecutive probabilities
            {
                consecutiveProb = tempProb;
            }
            else
            {
                consecutiveProb *= tempProb;
            }
            finalString += "<" + prizes.prize.name + " Probability='" + (tempProb * 100).ToString("0.00") + "%' CProbability='" + (consecutiveProb * 100).ToString("0.00") + "%'>";
            // Sibling total for the children, passed down so each child divides its own weight by
            // it.
            totalWeight = 0;
            foreach (var item in prizes.childs)
            {
                totalWeight += item.prize.Weight;
            }
            foreach (var item in prizes.childs)
            {
                finalString += GetProbabilities(item, depth + 1, totalWeight, consecutiveProb);
            }
            finalString += "</" + prizes.prize.name + ">";
        }
        else
        {
            double cPr = (prizes.prize.Weight / totalWeight);
            if (double.IsInfinity(consecutiveProb))
            {
                consecutiveProb = cPr;
            }
            totalConProb += consecutiveProb * cPr;
            finalString += "<" + prizes.prize.name + " Probability='" + ((prizes.prize.Weight / totalWeight) * 100).ToString("0.00") + "%' CProbability='" + (consecutiveProb * cPr * 100).ToString("0.00") +"%'/>";
        }
        return finalString;
    }
    #endregion

    /// <summary>
    /// Node of the cut-down tree: a leaf has null childs, and a composite has at least one child of
    /// positive weight.
    /// </summary>
    private class LockedPrize
    {
        public PrizeMachineObject prize;
        public List<LockedPrize> childs;
    }
}
