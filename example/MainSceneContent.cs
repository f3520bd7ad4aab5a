/*
 * Supplies the data-heavy parts of the Main scene: prize trees, missions, bobblehead messages,
 * skins, challenges, store products, shop packs and layout, mission trees, the daily reward popup
 * and the dialog prefabs. MainScene calls each public method while building. Most fields are
 * filled through Set with alternating names and values, and assets are built through Asset with
 * the same pairs. Pieces refer to one another by id or position: prize and shop skins name
 * catalogue entries, shop packs index Products, and tree nodes carry mission ids.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static SceneHelpers;
using MessageType = NewBobbleheadManager.BobbleheadMessageType;
using NodeState = Serializer.TreeNodeDataObject.NodeStateEnum;
using PrizeType = PrizeMachineObject.PrizeMachinePrizeType;
using SettingType = SportsMissionSettingType;

/// <summary>
/// The placeholder content of the Main scene (what its assets and prefabs hold): prizes, store
/// products and shop packs, missions and trees, tips, challenges, skins, the dialog prefabs and
/// the daily reward popup. Just enough to exercise every rule.
/// </summary>
public static class MainSceneContent
{
    #region Managers

    /// <summary>
    /// Fills the managers' serialized content.
    /// </summary>
    public static void Fill(GameObject managers)
    {
        // The top list holds five weighted lists with weights 50, 10, 15, 40 and 10, which add up
        // to 125. Within UpgradePoints, Rookie1 (weight 3, one point) and Sheriff3 (weight 1,
        // three points) differ in both weight and amount. The Crown skin's id matches a catalogue
        // entry below whose unlock type is PrizeMachine.
        PrizeMachineComposite all = List("AllPrizes", 1, List("Coins", 50, Coins("Coins50", 50, 1)),
            List("Characters", 10, Prize<PrizeMachineItemCharacter>("Rookie", PrizeType.Character, 1, "character", CarID.rookie_racer),
                Prize<PrizeMachineItemCharacter>("Sheriff", PrizeType.Character, 1, "character", CarID.offroad_sheriff)),
            List("Arenas", 15, Prize<PrizeMachineItemArena>("Desert", PrizeType.Arena, 1, "arena", LevelID.desert)),
            List("UpgradePoints", 40, Prize<PrizeMachineItemUpgradePoint>("Rookie1", PrizeType.UpgradePoint, 3, "character", CarID.rookie_racer, "upgradePointAmount", 1),
                Prize<PrizeMachineItemUpgradePoint>("Sheriff3", PrizeType.UpgradePoint, 1, "character", CarID.offroad_sheriff, "upgradePointAmount", 3)),
            List("Skins", 10, Prize<PrizeMachineItemSkinPart>("Crown", PrizeType.SkinPart, 1, "skinID", "rookie_racer_crown", "character", CarID.rookie_racer, "skinGroup", SkinGroups.Helmet)));
        // Each reward pairs a prize type with a coin prize: 200 coins for a character and 150 for
        // an arena.
        Set(managers.GetComponent<ContentProvider>(), "AllPrizes", all, "UnavailableItemRewards", new[]
        {
            new ContentProvider.UnavailableItemReward { type = PrizeType.Character, reward = Coins("CharacterCoins", 200, 1) },
            new ContentProvider.UnavailableItemReward { type = PrizeType.Arena, reward = Coins("ArenaCoins", 150, 1) },
        });

        // Mission ids match the dataId of tree nodes in Trees: 101 to 103 on the football tree and
        // 111 on the ice hockey tree. A setting can take several values; mission 102 lists the two
        // levels 302 and 303.
        Set(managers.GetComponent<NewSportsMissionManager>(), "_missions", new[]
        {
            Mission(101, Setting(SettingType.CarsForP1, 0), Setting(SettingType.Level, 301), Setting(SettingType.Timer, 60)),
            Mission(102, Setting(SettingType.Level, 302, 303), Setting(SettingType.CarsForP2, 1)),
            Mission(103, Setting(SettingType.CarsForP1, 2, 3), Setting(SettingType.Level, 307), Setting(SettingType.Timer, 90)),
            Mission(111, Setting(SettingType.Level, 302), Setting(SettingType.Timer, 45)),
        });

        // Message takes an id, a template type, an action, action data, a text key and a show
        // count. Only the first tip has a count (2); the rest keep 0.
        BobbleheadMessage[] tips =
        {
            Message(1, MessageType.TitleDescriptionWith1Button, BobbleheadParameterType.url, "https://example.com/news", "tip_news", 2),
            Message(2, MessageType.TitleDescriptionAndImageWith1Button, BobbleheadParameterType.WhatsNew, null, "tip_whats_new"),
            Message(3, MessageType.TitleDescriptionWith1Button, BobbleheadParameterType.Facebook, null, "tip_facebook"),
            Message(4, MessageType.TitleDescriptionWith1Button, BobbleheadParameterType.DACrosspromo, null, "tip_crosspromo"),
            Message(5, MessageType.TitleDescriptionWith1Button, BobbleheadParameterType.none, null, "tip_tickets"),
        };
        // These are positions, not ids. tips[1] is message 2, which uses the image template, and
        // tips[4] is message 5, which gets "20" as its description replacement.
        tips[1].Image = Art("whats_new");
        tips[4].DescriptionReplacements = new[] { "20" };
        // First-time-flow steps with a Next button are those no script moves on; the last one ends the flow.
        int[] withNext = { 3, 4, 9, 10, 11, 12, 13, 14, 18, 19, 21 };
        // Twenty-two steps with ids 0 to 21, each with an empty title and the description key
        // "ftf_" plus its phase. For example, phase 3 has Description "ftf_3", ParameterData1
        // "button" and ParameterData2 "tickets".
        List<BobbleheadMessage> steps = Enumerable.Range(0, 22).Select(phase => new BobbleheadMessage
        {
            Id = phase, MessageType = MessageType.FirstTimeFlow, Title = string.Empty, Description = "ftf_" + phase,
            ParameterData1 = withNext.Contains(phase) ? "button" : null,
            ParameterData2 = phase == 3 ? "tickets" : phase == 21 ? "end" : null,
        }).ToList();
        // The tips and the first-time-flow steps go to separate lists on the bobblehead manager.
        Set(managers.GetComponent<NewBobbleheadManager>(), "Messages", tips, "FirstTimeFlowMessages", steps);

        // Six skins for both cars, covering the three groups and the IAP, PrizeMachine and Upgrade
        // unlock types. The crown and gold ids are the ones the prize tree and the starter bundle
        // refer to.
        Set(managers.GetComponent<SkinManager>(), "_catalogue", new[]
        {
            Skin(CarID.rookie_racer, SkinGroups.Helmet, "rookie_racer_cap", SkinUnlockType.IAP),
            Skin(CarID.rookie_racer, SkinGroups.Helmet, "rookie_racer_crown", SkinUnlockType.PrizeMachine),
            Skin(CarID.rookie_racer, SkinGroups.Car, "rookie_racer_gold", SkinUnlockType.IAP),
            Skin(CarID.rookie_racer, SkinGroups.Car, "rookie_racer_stripes", SkinUnlockType.Upgrade),
            Skin(CarID.rookie_racer, SkinGroups.Effects, "rookie_racer_flames", SkinUnlockType.PrizeMachine),
            Skin(CarID.offroad_sheriff, SkinGroups.Car, "offroad_sheriff_star", SkinUnlockType.PrizeMachine),
        });
    }

    /// <summary>
    /// The King of the Hill challenges: one per score kind (goals, length, time).
    /// </summary>
    public static DailyKothChallenge[] Koth()
    {
        // Each challenge names its levels, three star thresholds and a description key with its
        // replacement strings. The length challenge also scales the ball by 1.5. The time
        // challenge's thresholds fall (3000, 2000, 1000), while the other two rise.
        return new[]
        {
            new DailyKothChallenge { id = 1, level = new[] { 301, 307 }, star1 = 1, star2 = 3, star3 = 5, timer = 60, descriptionKey = "koth_score_goals", descriptionReplaceStrings = new[] { "60" } },
            new DailyKothChallenge { id = 2, level = new[] { 313 }, star1 = 1000, star2 = 2000, star3 = 3000, scoreIsLength = true, descriptionKey = "koth_longest_shot", descriptionReplaceStrings = new[] { "10" }, ballScale = 1.5f },
            new DailyKothChallenge { id = 3, level = new[] { 302 }, star1 = 3000, star2 = 2000, star3 = 1000, scoreIsTime = true, descriptionKey = "koth_fastest_goal", descriptionReplaceStrings = new[] { "30" } },
        };
    }

    /// <summary>
    /// The store products, one per product of stubs/store-catalog.json.
    /// </summary>
    public static IAPInfo[] Products()
    {
        // Ids run from 1 to 8 in array order, so products[n] is id n + 1; Shop relies on these
        // positions. Only products 6 to 8 are non-consumable, and only the starter bundle has a
        // duration, 1440 minutes.
        return new[]
        {
            Product(1, SKUEnum.sku_refresh_tickets, false, new IAPContent { RefillTickets = true }),
            Product(2, SKUEnum.sku_coins_challenger, false, new IAPContent { Coins = 500 }),
            Product(3, SKUEnum.sku_coins_collector, false, new IAPContent { Coins = 1500 }),
            Product(4, SKUEnum.sku_coins_champion, false, new IAPContent { Coins = 4000 }),
            Product(5, SKUEnum.sku_tickets_bundle, false, new IAPContent { Tickets = 10 }),
            Product(6, SKUEnum.sku_max_tickets, true, new IAPContent { MaxTickets = 5 }),
            Product(7, SKUEnum.sku_character_bundle, true, new IAPContent { Cars = new[] { CarID.street_rocket, CarID.ice_cruiser } }),
            Product(8, SKUEnum.sku_starter_bundle, true, new IAPContent { Levels = new[] { LevelID.desert }, SkinIDs = new List<string> { "rookie_racer_gold" } }, 1440),
        };
    }

    /// <summary>
    /// The enum name serves as the SKU and as both store ids. ContentPackage = { content } is a
    /// collection initializer: it adds to the list the new IAPInfo already holds instead of
    /// assigning a new one.
    /// </summary>
    private static IAPInfo Product(int id, SKUEnum sku, bool nonConsumable, IAPContent content, int minutes = 0)
    {
        return new IAPInfo
        {
            Id = id, SkuEnum = sku, SKU = sku.ToString(), NonConsumable = nonConsumable, iOSStoreId = sku.ToString(),
            AndroidStoreId = sku.ToString(), MinutesTheOfferLasts = minutes, ContentPackage = { content },
        };
    }

    /// <summary>
    /// Creates a prize asset with its type and weight, then applies the remaining name and value
    /// pairs, such as "coinAmount", 50.
    /// </summary>
    private static T Prize<T>(string name, PrizeType type, int weight, params object[] fields) where T : PrizeMachineObject
    {
        return Set(Asset<T>(name, "prizeType", type, "weight", weight), fields);
    }

    /// <summary>
    /// A prize of type List whose children go into listOfPrizeObjects. Lists nest, as AllPrizes
    /// holds the other lists.
    /// </summary>
    private static PrizeMachineComposite List(string name, int weight, params PrizeMachineObject[] prizes)
    {
        return Prize<PrizeMachineComposite>(name, PrizeType.List, weight, "listOfPrizeObjects", prizes);
    }

    private static PrizeMachineItemCoins Coins(string name, int amount, int weight)
    {
        return Prize<PrizeMachineItemCoins>(name, PrizeType.Coin, weight, "coinAmount", amount);
    }

    /// <summary>
    /// The name and description keys derive from the id: 101 gives "mission_101" and
    /// "mission_101_desc".
    /// </summary>
    private static SportsMissionTemplate Mission(int id, params SportsMissionSetting[] settings)
    {
        return new SportsMissionTemplate { MissionId = id, MissionName = "mission_" + id, MissionDescrption = "mission_" + id + "_desc", MissionSettings = settings.ToList() };
    }

    private static SportsMissionSetting Setting(SettingType type, params int[] values)
    {
        return new SportsMissionSetting { SettingType = type, Values = values };
    }

    /// <summary>
    /// The key is used as the title and, with "_desc" appended, as the description. url goes to
    /// ParameterData1.
    /// </summary>
    private static BobbleheadMessage Message(int id, MessageType type, BobbleheadParameterType action, string url, string key, int times = 0)
    {
        return new BobbleheadMessage { Id = id, ShowNTimes = times, MessageType = type, ParameterType = action, ParameterData1 = url, Title = key, Description = key + "_desc" };
    }

    private static SkinManager.SkinThumbnail Skin(CarID car, SkinGroups group, string id, SkinUnlockType unlock)
    {
        return new SkinManager.SkinThumbnail { Character = car, skinGroup = group, Id = id, UnlockType = unlock };
    }

    /// <summary>
    /// A quarter-second canvas-group fade on a linear curve. The out variant uses the same curve
    /// with _playBackward set.
    /// </summary>
    private static AnimationScriptable Fade(bool backward)
    {
        return Asset<CanvasGroupAlphaFadeAnimationScriptable>(backward ? "FadeOut" : "FadeIn", "_animationLength", 0.25f,
            "_fadeEasing", AnimationCurve.Linear(0, 0, 1, 1), "_playBackward", backward);
    }

    /// <summary>
    /// The scale counterpart of Fade, with the same length, curve and _playBackward switch.
    /// </summary>
    private static AnimationScriptable Scale(bool backward)
    {
        return Asset<ScaleAnimationScriptable>(backward ? "ScaleOut" : "ScaleIn", "_animationLength", 0.25f,
            "_scaleEasing", AnimationCurve.Linear(0, 0, 1, 1), "_playBackward", backward);
    }

    #endregion

    #region Screens

    /// <summary>
    /// The bobblehead with its three message templates, above the screens.
    /// </summary>
    public static NewBobbleheadUIScript Bobblehead(GameObject canvas)
    {
        NewBobbleheadUIScript bobblehead = Add<NewBobbleheadUIScript>(canvas, "Bobblehead");
        GameObject container = Make(bobblehead.gameObject, "Messages");
        List<BobbleheadMessageUI> templates = new List<BobbleheadMessageUI>();
        // One template per message type used above: Tip, ImageTip and Tutorial. The tutorial's
        // action button reads Next and has no close button, and only ImageTip gets an image under
        // Graphics/ImageMask.
        foreach (MessageType type in new[] { MessageType.TitleDescriptionWith1Button, MessageType.TitleDescriptionAndImageWith1Button, MessageType.FirstTimeFlow })
        {
            GameObject template = Make(container, type == MessageType.FirstTimeFlow ? "Tutorial" : type == MessageType.TitleDescriptionWith1Button ? "Tip" : "ImageTip");
            Label(template, "Title", "");
            Label(template, "TextOffset/Description", "");
            Label(Button(template, "Buttons/Action").gameObject, "Label", type == MessageType.FirstTimeFlow ? "Next" : "Go");
            if (type != MessageType.FirstTimeFlow)
            {
                Button(template, "CloseButton");
            }
            if (type == MessageType.TitleDescriptionAndImageWith1Button)
            {
                Make(template, "Graphics/ImageMask/Image", typeof(Image));
            }
            template.SetActive(false);
            // Each template starts hidden and is recorded with its message type.
            templates.Add(new BobbleheadMessageUI { MessageObject = template, MessageType = type });
        }
        // Set returns the component it fills, so the configured bobblehead is returned.
        return Set(bobblehead, "MessageTemplates", templates, "ShowCurve", AnimationCurve.EaseInOut(0, 0, 1, 1), "MessageContainer", container);
    }

    /// <summary>
    /// The mission trees, one per sport card; shared holds the fields of the popup and buttons.
    /// </summary>
    public static void Trees(GameObject view, object[] shared)
    {
        // Each tuple holds a node id, a mission id (900 or more marks a reward node), x, y and the
        // ids the node leads to. Football branches from node 1 into nodes 2 and 3, which both lead
        // to reward node 4. Ice hockey is a chain from 11 to reward 12.
        Tree(view, Utils.SportsType.Football, shared, (1, 101, 0, -300, new[] { 2, 3 }), (2, 102, -150, -100, new[] { 4 }),
            (3, 103, 150, -100, new[] { 4 }), (4, 901, 0, 100, new int[0]));
        Tree(view, Utils.SportsType.Icehockey, shared, (11, 111, 0, -300, new[] { 12 }), (12, 902, 0, -100, new int[0]));
    }

    /// <summary>
    /// Builds one tree under the view: its buttons, two hidden edge templates, one node per tuple
    /// and the links between nodes.
    /// </summary>
    private static void Tree(GameObject view, Utils.SportsType sport, object[] shared, params (int id, int data, int x, int y, int[] next)[] nodes)
    {
        SportsTree tree = Add<SportsTree>(view, sport + "Tree");
        GameObject go = tree.gameObject;
        Button background = Button(go, "BackgroundButton", tree, "OnClickBackground");
        Button(go, "EventButton", tree, "OnClickEvent");
        LineRenderer edge = Add<LineRenderer>(go, "BackgroundEdges/Edge");
        LineRenderer colored = Add<LineRenderer>(go, "ColoredEdges/Edge");
        // The two edge renderers start hidden.
        edge.gameObject.SetActive(false);
        colored.gameObject.SetActive(false);
        Dictionary<int, SportsNode> made = new Dictionary<int, SportsNode>();
        foreach ((int id, int data, int x, int y, int[] next) in nodes)
        {
            // Node data 901 and 902 make reward nodes, while 101 to 111 are mission ids.
            bool reward = data >= 900;
            SportsNode node = Make(go, "Node" + id, typeof(Image), typeof(SportsNode)).GetComponent<SportsNode>();
            node.transform.localPosition = new Vector3(x, y, 0);
            // Reward nodes are titled "Reward", the others "Mission" plus the mission id. The Set
            // below unlocks only the first listed node, because made is still empty then; every
            // later node starts Locked.
            Label(node.gameObject, "Title", reward ? "Reward" : "Mission " + data);
            // Mission 103 costs more tickets than a new player has, for the ticket refill offer.
            Set(node, "nodeID", id, "dataId", data, "nodeCost", data == 103 ? 20 : 2, "status", made.Count == 0 ? NodeState.Unlocked : NodeState.Locked,
                "nType", reward ? Serializer.TreeNodeDataObject.NodeType.RewardNode : Serializer.TreeNodeDataObject.NodeType.MissionNode,
                "rewards", reward ? new[]
                {
                    new SportsNodeReward { RType = SportsNodeReward.RewardType.Coins, Amount = 100 },
                    new SportsNodeReward { RType = SportsNodeReward.RewardType.Tickets, Amount = 2 },
                    new SportsNodeReward { RType = SportsNodeReward.RewardType.UpgradePoints, Amount = 1 },
                } : new SportsNodeReward[0]);
            // Each state gets a label child named after it and a field named by lowering the first
            // letter and adding "State": Locked sets lockedState, while Highlight sets highlight.
            foreach (string state in new[] { "Locked", "Unlockable", "Unlocked", "Done", "Highlight" })
            {
                Set(node, char.ToLower(state[0]) + state.Substring(1) + (state == "Highlight" ? "" : "State"), Label(node.gameObject, state, state).gameObject);
            }
            // Only the highlight label starts hidden.
            node.transform.Find("Highlight").gameObject.SetActive(false);
            made[id] = node;
        }
        // Links are set in a second pass because a node can point to one listed after it, such as
        // node 2 to node 4.
        foreach ((int id, int _, int _, int _, int[] next) in nodes)
        {
            Set(made[id], "nextNodes", next.Select(n => made[n]).ToArray());
        }
        // The shared pairs go to every tree, so all trees use the same popup, buttons and zoom
        // location.
        Set(tree, shared);
        // The root and the root template are the first listed node, and the reward template is the
        // last (nodes[^1]). The order of each tuple list therefore decides these roles.
        Set(tree, "sType", sport, "root", made[nodes[0].id], "rootTemplate", made[nodes[0].id], "rewardNodeTemplate", made[nodes[^1].id],
            "EdgeRendererBackground", edge, "EdgeRendererColored", colored, "BackgroundButton", background);
    }

    /// <summary>
    /// The shop of the Shop screen: a pack per product, a slot prefab per pack, four slots.
    /// </summary>
    public static NewIAPShop Shop(GameObject screen, GameObject prefabs, IAPInfo[] products)
    {
        // Builds one pack: a slot prefab under the prefabs root, used for all four sizes, and an
        // asset tying the pack id to products[product] and to a backup pack.
        IAPShopPackPrefabsScriptable Pack(IAPPackID id, int product, IAPShopPackPrefabsScriptable backup)
        {
            IAPSlot slot = Add<IAPSlot>(prefabs, id + "Slot");
            GameObject go = Make(slot.gameObject, "", typeof(Image), typeof(CanvasGroup));
            Label(go, "Title", id.ToString());
            Make(go, "Details", typeof(IapShopElement));
            Make(go, "Sparkle", typeof(ParticleSystemIAPShopElement));
            // The slot's buy button and price label are the single entries of its interaction and
            // price arrays.
            Set(slot, "_iapPackID", id, "_interactions", new[] { Button(go, "Details/BuyButton") }, "_prices", new[] { Label(go, "Price", "") });
            return Asset<IAPShopPackPrefabsScriptable>(id.ToString(), "_iapPackID", id, "_backupBack", backup, "_info", products[product],
                "_small", slot, "_wide", slot, "_tall", slot, "_large", slot);
        }
        // Product indices follow Products' order: CoinChallenger takes products[1], which is id 2,
        // sku_coins_challenger. TicketRefill below takes products[0].
        IAPShopPackPrefabsScriptable challenger = Pack(IAPPackID.CoinChallenger, 1, null);
        IAPShopPackPrefabsScriptable collector = Pack(IAPPackID.CoinCollector, 2, null);
        IAPShopPackPrefabsScriptable champion = Pack(IAPPackID.CoinChampion, 3, null);
        IAPShopPackPrefabsScriptable bundle = Pack(IAPPackID.TicketBundle, 4, null);
        // The first four packs have no backup, and each of the last four falls back to one of
        // them; for example, TicketRefill falls back to the ticket bundle and StarterBundle to the
        // coin champion pack.
        IAPShopPackPrefabsScriptable[] packs =
        {
            challenger, collector, champion, bundle, Pack(IAPPackID.TicketRefill, 0, bundle), Pack(IAPPackID.MaxTickets, 5, challenger),
            Pack(IAPPackID.CharacterBundle, 6, collector), Pack(IAPPackID.StarterBundle, 7, champion),
        };
        // Four anchor rectangles given as fractions of the parent; the first spans the full width
        // of the upper half.
        AnchorPoints[] anchors =
        {
            new AnchorPoints { _minX = 0, _maxX = 1, _minY = 0.5f, _maxY = 1 },
            new AnchorPoints { _minX = 0, _maxX = 0.8f, _minY = 0, _maxY = 0.35f },
            new AnchorPoints { _minX = 0.5f, _maxX = 0.9f, _minY = 0, _maxY = 0.7f },
            new AnchorPoints { _minX = 0, _maxX = 0.5f, _minY = 0, _maxY = 0.2f },
        };
        // The four requested packs are exactly the four that have a backup. Slots enter and leave
        // with the scale animations, 0.1 s apart.
        return Set(Add<NewIAPShop>(screen, "IAPShop"), "_layout", Asset<IapLayoutScriptable>("ShopLayout", "_anchorPoints", anchors),
            "_slotPaddingTop", 10f, "_slotPaddinBottom", 10f, "_slotPaddingLeft", 10f, "_slotPaddingRight", 10f,
            "_slotInAnimation", Scale(false), "_slotOutAnimation", Scale(true), "delayBetweenSlots", 0.1f, "_iapPackInfos", packs,
            "_requestedIAPS", new[] { IAPPackID.StarterBundle, IAPPackID.CharacterBundle, IAPPackID.MaxTickets, IAPPackID.TicketRefill });
    }

    /// <summary>
    /// The daily reward popup (inactive): three strips of five days, lights, sparkles, buttons.
    /// </summary>
    public static void DailyRewardPopup(GameObject canvas)
    {
        DailyRewardPopup popup = Add<DailyRewardPopup>(canvas, "DailyRewardPopup");
        GameObject go = popup.gameObject;
        Make(go, "Calendar", typeof(Text), typeof(DateLabel));
        popup.closeButton = Button(go, "CloseButton", popup, "OnClickExit").gameObject;
        popup.spinButton = Button(go, "SpinButton", popup, "OnClickCasino").gameObject;
        Button(go, "ImageArea", popup, "OnClickImageArea");
        // The field gets the TimeUntilReward parent, not the label itself.
        popup.timeUntilRewardObj = Label(go, "TimeUntilReward/Label", "").transform.parent.gameObject;
        popup.exclamationBubble = Label(go, "Bubble", "Come back tomorrow!").gameObject;
        popup.exclamationBubble.AddComponent<Animator>();
        popup.flyingCoinsParticleSystemObj = Make(go, "FlyingCoins", typeof(ParticleSystem));
        popup.flyingCoinsParticleSystemObj.GetComponent<ParticleSystem>().duration = 1f;
        // Five spin lights and five sparkles, numbered from 1.
        popup.spinLights = Enumerable.Range(1, 5).Select(i => Make(go, "SpinLights/Light" + i, typeof(Image))).ToArray();
        popup.sparkles = Enumerable.Range(1, 5).Select(i => Add<ParticleSystem>(go, "Sparkles/Sparkle" + i)).ToArray();
        // Three panels are built alike, each with five day slots numbered 1 to 5. Every slot has a
        // base image, a glow, a hidden check mark, and day and reward labels.
        GameObject[] panels = new[] { "FirstDays", "NextDays", "NextDaysAnimated" }.Select(name =>
        {
            GameObject panel = Make(go, name, typeof(Animator));
            for (int day = 1; day <= 5; day++)
            {
                GameObject slot = Make(panel, "Day" + day, typeof(Image));
                Make(slot, "BaseImage", typeof(Image));
                Make(slot, "Glow", typeof(Image));
                Image check = Add<Image>(slot, "CheckMark");
                check.sprite = Art("check");
                check.enabled = false;
                Label(slot, "DayLabel", "");
                Label(slot, "RewardLabel", "");
            }
            return panel;
        }).ToArray();
        // Panels are assigned in the order built: first days, next days, then the animated next
        // days.
        popup.firstSetOfDaysPanel = panels[0];
        popup.nextSetOfDaysPanel = panels[1];
        popup.nextSetOfDaysAnimatedPanel = panels[2];
        // One background sprite each for past, current and future days, plus the current day's
        // glow.
        popup.bgPastDay = Art("day_past");
        popup.bgCurrentDay = Art("day_current");
        popup.bgFutureDay = Art("day_future");
        popup.underGlowCurrentDay = Art("day_glow");
        go.SetActive(false);
    }

    #endregion

    #region Dialogs

    /// <summary>
    /// The dialog prefabs (one per Dialog type, kept under the inactive prefabs root), each with
    /// the children its script needs and a fade in and out of its DialogElement.
    /// </summary>
    public static List<Dialog> Dialogs(GameObject prefabs, CanvasScaler scaler)
    {
        List<Dialog> dialogs = new List<Dialog>();
        // One slot camera is shared by the skin gained dialog and the skin editor.
        SkinpartSlotCamera slotCamera = Add<SkinpartSlotCamera>(prefabs, "SlotCamera");
        // Creates a dialog prefab named after its type, with a Window child that holds the
        // optional message label and the optional close button. It adds the dialog to the list and
        // gives it the default fade in and out, which later Set calls can replace.
        T New<T>(out GameObject window, string message, bool closeButton = true) where T : Dialog
        {
            T dialog = Add<T>(prefabs, typeof(T).Name);
            window = Make(dialog.gameObject, "Window", typeof(CanvasGroup), typeof(DialogElement));
            if (message != null)
            {
                Label(window, "Message", message);
            }
            if (closeButton)
            {
                Make(window, "CloseButton", typeof(Image), typeof(CloseDialogButton));
            }
            dialogs.Add(dialog);
            return Set(dialog, "_inAnimation", Fade(false), "_outAnimation", Fade(true));
        }
        // w is reused: each New call points it at the window just made, and the calls after it
        // fill that window.
        GameObject w;
        Set(New<CharacterPurchasedDialog>(out w, "New character!"), "CharacterName", Label(w, "Name", ""),
            "CharacterPortrait", Add<Image>(w, "Portrait"), "CarThumbnail", Make(w, "Thumbnail", typeof(Image)));
        // The coin and ticket pack dialogs skip the default close button and get a Button that
        // calls their own OnClickClose.
        CoinPackDialog coinPacks = New<CoinPackDialog>(out w, "Coin packs", false);
        Button(w, "CloseButton", coinPacks, "OnClickClose");
        CoinsPurchasedDialog coins = New<CoinsPurchasedDialog>(out w, "Coins!");
        // The close button made by New gets an extra click listener that calls OnClickedClose.
        OnClick(w.transform.Find("CloseButton").gameObject, coins, "OnClickedClose");
        // coinAmountSprites and spriteCoinAmount pair by index: the pile goes with 200 and the
        // chest with 1000. This _inAnimation replaces the fade set by New with a move ending at
        // (0, 500, 0).
        Set(coins, "coinText", Label(w, "Amount", ""), "coinImage", Add<Image>(w, "Coins"), "coinAmountSprites", new[] { Art("coins_pile"), Art("coins_chest") },
            "spriteCoinAmount", new[] { 200, 1000 }, "_inAnimation", Asset<MoveAnimationScriptable>("MoveIn", "_animationLength", 0.25f,
            "_easing", AnimationCurve.EaseInOut(0, 1, 1, 0), "_endPoint", new Vector3(0, 500, 0)));
        // The shine image fades in on its own element.
        Set(Make(w, "Shine", typeof(Image), typeof(AnimatedDialogItemElement)).GetComponent<AnimatedDialogItemElement>(), "_inAnimation",
            Asset<GraphicAlphaFadeAnimationScriptable>("GraphicFadeIn", "_animationLength", 0.25f, "_fadeEasing", AnimationCurve.Linear(0, 0, 1, 1)));
        // The skin editor window has no message label; SkinEditor fills it.
        SkinEditor(New<CustomizeSkinDialog>(out w, null), w, prefabs, slotCamera, scaler);
        New<CustomizeSkinP2Dialog>(out w, "Player 2 outfit");
        New<IAPDialog>(out w, "Store");
        Set(New<LevelPurchasedDialog>(out w, "New arena!"), "LevelName", Label(w, "Name", ""), "LevelThumbnail", Add<Image>(w, "Thumbnail"));
        New<MaximumTicketsPurchasedDialog>(out w, "More tickets!");
        // The notification and OK dialogs get an empty message and no default close button; their
        // own buttons are added next.
        New<NotificationDialog>(out w, "", false);
        YesNo(w);
        New<OkDialog>(out w, "", false);
        Make(w, "OkButton", typeof(Image), typeof(CloseDialogButton), typeof(PulseButton), typeof(OKButtonScript), typeof(ValueDialogButton));
        ProbabilitiesDialog odds = New<ProbabilitiesDialog>(out w, null);
        // Eighteen label fields: ten named ones, plus a count label and a probability label for
        // each of 1, 2, 3 and 10 upgrade points, such as UpgradePointsX10 and
        // UpgradePointsX10prob.
        foreach (string field in new[] { "Title", "Car", "Carprob", "Level", "Levelprob", "Coins50", "Coins50prob", "Coins75", "Coins75prob", "CharProbNotice" }
            .Concat(new[] { "1", "2", "3", "10" }.SelectMany(n => new[] { "UpgradePointsX" + n, "UpgradePointsX" + n + "prob" })))
        {
            Set(odds, field, Label(w, field, ""));
        }
        Set(New<SkinGainedDialog>(out w, null), "_skinPartSlotCameraPrefab", slotCamera, "_previewImage", Add<RawImage>(w, "Preview"), "_title", Label(w, "Title", "New skin!"));
        Set(New<SpecialOfferDialog>(out w, null, false), "SpecialOfferArea", Make(w, "OfferArea"), "PriceText", Label(w, "Price", ""));
        YesNo(w);
        // The starter offer title sits directly under the prefabs root, not inside a dialog.
        Label(prefabs, "StarterOffer/Title", "Starter bundle");
        New<TestDialog>(out w, "");
        TicketPackDialog ticketPacks = New<TicketPackDialog>(out w, "Ticket packs", false);
        Button(w, "CloseButton", ticketPacks, "OnClickClose");
        Set(New<UpgradePointGainedDialog>(out w, "Upgrade points!"), "CarThumbnail", Make(w, "Thumbnail", typeof(Image)));
        return dialogs;
    }

    /// <summary>
    /// Only the Yes button's _buttonValue is set, to true; the No button keeps the component's
    /// default.
    /// </summary>
    private static void YesNo(GameObject window)
    {
        Set(Make(window, "YesButton", typeof(Image), typeof(BooleanDialogButton)).GetComponent<BooleanDialogButton>(), "_buttonValue", true);
        Make(window, "NoButton", typeof(Image), typeof(BooleanDialogButton));
    }

    /// <summary>
    /// Fills the customize dialog's window with the skin menu: group tabs, a scrolling grid framed
    /// by a nine-slice, a preview, a portrait, unlock buttons and a part button prefab.
    /// </summary>
    private static void SkinEditor(CustomizeSkinDialog dialog, GameObject window, GameObject prefabs, SkinpartSlotCamera slotCamera, CanvasScaler scaler)
    {
        CustomSkinMenuController menu = Add<CustomSkinMenuController>(window, "SkinMenu");
        GameObject go = menu.gameObject;
        foreach (SkinGroups group in new[] { SkinGroups.Helmet, SkinGroups.Car, SkinGroups.Effects })
        {
            // One tab per skin group, each with a selected mark.
            SkinGroupButton tab = Make(go, "Groups/" + group, typeof(Image), typeof(SkinGroupButton)).GetComponent<SkinGroupButton>();
            Label(tab.gameObject, "Label", group.ToString());
            Set(tab, "_selectedMark", Make(tab.gameObject, "Selected", typeof(Image)));
        }
        // The viewport is 800 by 600. With 300-wide cells and 10 spacing, two columns take 610,
        // while a third would need 920.
        GameObject viewport = Make(go, "ScrollView/Viewport");
        ((RectTransform)viewport.transform).sizeDelta = new Vector2(800, 600);
        GridLayoutGroup grid = Add<GridLayoutGroup>(viewport, "Content");
        grid.cellSize = new Vector2(300, 300);
        grid.spacing = new Vector2(10, 10);
        // The nine-slice frame is fitted to the grid content, with one image per corner.
        NineSliceThis frame = Add<NineSliceThis>(go, "ScrollView/Frame");
        frame.SliceToThis = (RectTransform)grid.transform;
        frame.UpperLeft = (RectTransform)Make(frame.gameObject, "UpperLeft", typeof(Image)).transform;
        frame.UpperRight = (RectTransform)Make(frame.gameObject, "UpperRight", typeof(Image)).transform;
        frame.LowerRight = (RectTransform)Make(frame.gameObject, "LowerRight", typeof(Image)).transform;
        frame.LowerLeft = (RectTransform)Make(frame.gameObject, "LowerLeft", typeof(Image)).transform;
        CustomSkinPreviewWindow preview = Add<CustomSkinPreviewWindow>(go, "Preview");
        Set(preview, "_skinPartSlotCameraPrefab", slotCamera, "_previewImage", Add<RawImage>(preview.gameObject, "Image"));
        CharacterPotrait portrait = Add<CharacterPotrait>(go, "Portrait");
        // Eight portraits are loaded from Resources by index, 0 to 7; Resources.Load returns null
        // for a sprite it cannot find.
        Set(portrait, "_portrait", Add<Image>(portrait.gameObject, "Image"), "_nameLabel", Label(portrait.gameObject, "Name", ""),
            "_portraits", Enumerable.Range(0, 8).Select(i => Resources.Load<Sprite>("Character Portraits/character_portrait_" + i + "_blue")).ToArray());
        CustomizationMenuActionButtonsController actions = Add<CustomizationMenuActionButtonsController>(go, "ActionButtons");
        Set(actions, "_iapButton", Button(actions.gameObject, "UnlockWithIAP"), "_prizeMachineButton", Button(actions.gameObject, "UnlockWithPrizeMachine"),
            "_upgradeButton", Button(actions.gameObject, "UnlockWithUpgrade"));
        // The part button is made under the prefabs root and handed to the menu as _buttonPrefab.
        SkinPartToggleButton part = Make(prefabs, "PartButton", typeof(Image), typeof(SkinPartToggleButton), typeof(OnClickUp)).GetComponent<SkinPartToggleButton>();
        Set(part, "_thumbnail", Add<RawImage>(part.gameObject, "Thumbnail"), "_lockedMark", Label(part.gameObject, "Locked", "locked").gameObject,
            "_selectedMark", Label(part.gameObject, "Selected", "selected").gameObject);
        // The menu's references are set last, once every part they point at exists; the scrollview
        // background is the viewport's parent.
        Set(menu, "_buttonPrefab", part.gameObject, "_scrollViewBackground", (RectTransform)viewport.transform.parent, "_content", (RectTransform)grid.transform,
            "_preview", preview, "_potrait", portrait, "_actionButtonController", actions, "_playerLabel", Label(go, "PlayerLabel", ""),
            "_skinPartSlotCameraPrefab", slotCamera, "scaler", scaler);
    }

    #endregion
}
