/*
 * Builds the Main scene's objects and wiring in code, the way its scene file lays them out. Build
 * clears any earlier GameManager and registers the scene-loaded hook. It then creates the UI
 * camera, the managers root and the Canvas, and adds screens, popups, the prize machine and the
 * dialogs. The managers are activated before the canvas. Each helper builds one part and receives
 * the objects it wires to, such as the shop for the navigation bar or the shared prefabs root. The
 * data itself comes from MainSceneContent.
 */
using System;
using NewIAPSetup;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static SceneHelpers;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the Main scene as Unity's scene file holds it: the GameManager object with the
/// managers, and the Canvas with the screens, popups, dialogs and the daily reward popup.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Builds the scene (inactive), sets the serialized fields, then activates it. Loading Main
    /// again starts anew from the saved game: the GameManager kept from before is replaced.
    /// </summary>
    public static void Build()
    {
        // DestroyImmediate removes the old managers now rather than at the end of the frame, so
        // two GameManager objects never coexist while the new scene is built.
        if (GameManager.Instance != null)
        {
            Object.DestroyImmediate(GameManager.Instance.transform.root.gameObject);
        }
        // Removing the handler before adding it keeps exactly one subscription, however many times
        // Main is built.
        SceneManager.sceneLoaded -= GameScene.OnSceneLoaded;
        SceneManager.sceneLoaded += GameScene.OnSceneLoaded;

        GameObject uiCamera = Root("UICamera");
        uiCamera.AddComponent<Camera>();
        uiCamera.tag = "UICamera";
        // The camera is active at once, unlike the managers and canvas, which wait until their
        // fields are set.
        uiCamera.SetActive(true);
        GameObject prefabs = Root("Prefabs");
        // One product array is shared by IAPManager and the shop packs, so a pack's info and the
        // store's entry are the same object.
        IAPInfo[] products = MainSceneContent.Products();
        GameObject managers = Managers(products);
        GameObject canvas = Root("Canvas");
        // The empty path puts these components on the Canvas root itself, which the GetComponent
        // calls on canvas below rely on.
        Make(canvas, "", typeof(Canvas), typeof(CanvasScaler), typeof(MenuHandler), typeof(FirstTimeFlowHighlighter));
        // A portrait reference resolution of 1080 by 1920.
        canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
        GameObject pointer = Make(canvas, "Pointer", typeof(Image));
        pointer.SetActive(false);
        Set(canvas.GetComponent<FirstTimeFlowHighlighter>(), "_pointer", pointer);

        // The shop is built before the main menu because the navigation bar's shop button also
        // calls OpenSlots on it.
        GameObject shop = Screen<MenuScreenBase>(canvas, "Shop", Utils.Menus.Shop, "Shop").gameObject;
        NewIAPShop iapShop = MainSceneContent.Shop(shop, prefabs, products);
        MainMenu(canvas, iapShop);
        Screen<MenuScreenBase>(canvas, "CarSelection", Utils.Menus.CarSelection, "Choose your car");
        Progression(canvas, prefabs);
        // The casino screen must exist before the prize machine button is added to it below.
        GameObject casino = Screen<CasinoMenu>(canvas, "Casino", Utils.Menus.Casino, "Casino").gameObject;
        Popups(canvas);
        MainSceneContent.DailyRewardPopup(canvas);

        GameObject machine = Make(canvas, "PrizeMachine", typeof(PrizeMachineMenu));
        PrizeMachineMenu machineMenu = machine.GetComponent<PrizeMachineMenu>();
        Label(machine, "Title", "Prize machine");
        // The odds button calls CalculateProbabilities on the managers' ContentProvider, not on
        // the prize machine menu.
        Button(machine, "OddsButton", managers.GetComponent<ContentProvider>(), "CalculateProbabilities");
        // CloseMenu receives the text "null" as its argument. The info panel's buttons pass "true"
        // and "false" to ToggleElement, so one component both opens and closes the panel.
        Button(machine, "CloseButton", machineMenu, "CloseMenu", "null");
        ToggledElement info = Add<ToggledElement>(machine, "Info");
        Label(info.gameObject, "Text", "Spin for cars, arenas, skins, upgrade points and coins.");
        Button(info.gameObject, "CloseButton", info, "ToggleElement", "false");
        Button(machine, "InfoButton", info, "ToggleElement", "true");
        info.gameObject.SetActive(false);
        machine.SetActive(false);
        // The prize machine is opened through MenuManager.ShowMenu, with the machine's path given
        // as text.
        Button(casino, "PrizeMachineButton", managers.GetComponent<MenuManager>(), "ShowMenu", "Canvas/PrizeMachine");
        // The prize machine menu is the only entry in MenuManager's _menus.
        Set(managers.GetComponent<MenuManager>(), "_menus", new Menu[] { machineMenu });

        DialogManager dialogs = Add<DialogManager>(canvas, "Dialogs");
        // The dialogs are built last and get the canvas scaler, which the skin editor's menu
        // stores.
        Set(dialogs, "_dialogPrefabs", MainSceneContent.Dialogs(prefabs, canvas.GetComponent<CanvasScaler>()));

        // In Unity, SetActive(true) runs Awake and OnEnable for the newly active hierarchy, so the
        // managers wake before any script on the canvas.
        managers.SetActive(true);
        canvas.SetActive(true);
    }

    /// <summary>
    /// Creates the GameManager root with its King of the Hill challenges and two helmets with
    /// different unlock sources, then adds one component per manager type in the listed order.
    /// </summary>
    private static GameObject Managers(IAPInfo[] products)
    {
        GameObject go = Root("GameManager");
        GameManager gman = go.AddComponent<GameManager>();
        gman.kothChallengeManager.challenges.AddRange(MainSceneContent.Koth());
        Set(gman, "_helmets", new[]
        {
            new GameManager.HelmetData { id = 1, unlockedBy = Utils.UnlockedBy.SlotMachine },
            new GameManager.HelmetData { id = 2, unlockedBy = Utils.UnlockedBy.Purchase },
        });
        Type[] managers =
        {
            typeof(SportsEventManager), typeof(AnalyticsManager), typeof(AnalyticsController), typeof(LocalizationManager),
            typeof(AssetManager), typeof(ContentProvider), typeof(IAPManager), typeof(MenuManager), typeof(NewBobbleheadManager),
            typeof(TicketManager), typeof(SkinManager), typeof(NewSportsMissionManager), typeof(QualitySettingsManager),
            typeof(AdsHelper), typeof(SportsLeaderboardManager), typeof(UnityWrapper),
        };
        foreach (Type type in managers)
        {
            go.AddComponent(type);
        }
        // The same products array that MainScene passes to the shop.
        Set(go.GetComponent<IAPManager>(), "AllIAPInfos", products);
        // Filled only after every manager component exists, because Fill looks the components up
        // on this object.
        MainSceneContent.Fill(go);
        return go;
    }

    /// <summary>
    /// Adds a menu screen of type T with its menu type, a title label and a back button whose
    /// target is the screen's own menu type.
    /// </summary>
    private static T Screen<T>(GameObject canvas, string name, Utils.Menus type, string title) where T : MenuScreenBase
    {
        T screen = Add<T>(canvas, name);
        screen.MenuType = type;
        Label(screen.gameObject, "Title", title);
        MenuButton(screen.gameObject, "BackButton", true, type);
        return screen;
    }

    /// <summary>
    /// The MenuButton component carries the back flag and target menu, and the click calls its
    /// Transition. Callers can add more click listeners, as the shop button does.
    /// </summary>
    private static GameObject MenuButton(GameObject parent, string path, bool back, Utils.Menus target)
    {
        GameObject go = Button(parent, path).gameObject;
        MenuButton button = go.AddComponent<MenuButton>();
        button.isBackButton = back;
        button.targetMenu = target;
        OnClick(go, button, "Transition");
        return go;
    }

    /// <summary>
    /// Builds the main menu: top bar counters, a hidden card carousel, the action buttons, the
    /// navigation bar and a hidden fade screen, then sets all of MainMenu2's references at once.
    /// </summary>
    private static void MainMenu(GameObject canvas, NewIAPShop shop)
    {
        GameObject main = Make(canvas, "MainMenu", typeof(MainMenu2));
        MainMenu2 menu = main.GetComponent<MainMenu2>();
        menu.MenuType = Utils.Menus.Main;
        Make(main, "TopBar/Coins", typeof(CoinCountUpdater));
        Make(main, "TopBar/Tickets", typeof(TicketCountUpdater));

        GameObject cards = Make(main, "Cards", typeof(ScrollRect));
        CardCarousel carousel = Add<CardCarousel>(cards, "Carousel");
        Make(carousel.gameObject, "NewEmptyCard");
        // The carousel starts with an empty card, then holds one card per sport, each with its
        // sType set and labelled with the sport's enum name.
        foreach (Utils.SportsType sport in new[] { Utils.SportsType.Football, Utils.SportsType.Icehockey })
        {
            GameObject card = Make(carousel.gameObject, sport.ToString(), typeof(Image), typeof(Button), typeof(CardCarouselItem));
            Set(card.GetComponent<CardCarouselItem>(), "sType", sport);
            Label(card, "Label", sport.ToString());
        }
        cards.SetActive(false);

        Button vs = Button(main, "VSButton", menu, "OnClickVS");
        Label(vs.gameObject, "Label", "VS");
        Button tickets = Button(main, "DailyTicketsButton");
        DailyTicketScript ticketScript = tickets.gameObject.AddComponent<DailyTicketScript>();
        OnClick(tickets.gameObject, ticketScript, "OnClickClaim");
        GameObject badge = Make(tickets.gameObject, "Badge", typeof(Image));
        // The badge and its count label are handed to DailyTicketScript, and the badge starts
        // hidden.
        Set(ticketScript, "unclaimedBadge", badge, "unclaimedLabel", Label(badge, "Count", "0"));
        badge.SetActive(false);
        Button(main, "KingOfTheHillButton", menu, "OnClickKingOfTheHill");
        Button(main, "AchievementsButton", menu, "OnClickAchievements");
        Button(main, "FacebookButton", menu, "OnClickFacebook");
        Button(main, "LikeButton", menu, "FacebookLikeClicked");
        Button(main, "EveryplayButton", menu, "OnClickEveryplay");
        MenuButton(main, "BackButton", true, Utils.Menus.Main);

        GameObject bar = Make(main, "NavigationBar", typeof(NavigationBarScript));
        // This button gets two click listeners: the Transition added by MenuButton, then the
        // shop's OpenSlots.
        OnClick(MenuButton(bar, "Bar/ShopButton", false, Utils.Menus.Shop), shop, "OpenSlots");
        MenuButton(bar, "Bar/CasinoButton", false, Utils.Menus.Casino);
        // Find("Bar") relies on the "Bar/..." paths above having created a Bar child, so this line
        // must come after them.
        Set(bar.GetComponent<NavigationBarScript>(), "_bar", bar.transform.Find("Bar").gameObject);

        GameObject fade = Make(main, "FadeScreen", typeof(Image), typeof(Canvas), typeof(FadeScreen));
        Set(fade.GetComponent<FadeScreen>(), "_background", fade.GetComponent<Image>(), "_easing", AnimationCurve.Linear(0, 0, 1, 1));
        fade.SetActive(false);

        // Set runs after every object it points at exists, including the bobblehead built directly
        // on the canvas.
        Set(menu, "CardCarousel", carousel, "VSButton", vs, "DailyTicketsButton", tickets, "BobbleheadUI", MainSceneContent.Bobblehead(canvas),
            "CardCarouselContainer", cards, "FadeScreen", fade, "ButtonShowUpAnimation", AnimationCurve.EaseInOut(0, 0, 1, 1));
    }

    /// <summary>
    /// Builds the missions screen (background, scroll view with a zoom point, mission popup, and
    /// the play, unlock and next buttons), then lets Trees build the sport trees.
    /// </summary>
    private static void Progression(GameObject canvas, GameObject prefabs)
    {
        ProgressionMenu screen = Screen<ProgressionMenu>(canvas, "Progression", Utils.Menus.NewProgressionMenu, "Missions");
        GameObject go = screen.gameObject;
        Set(screen, "_background", Add<ProgressionBackground>(go, "Background"));
        GameObject view = Make(go, "TreeView", typeof(ScrollRect));
        Transform zoom = Make(view, "ZoomLocation").transform;
        // The point the tree view zooms to sits 200 units right of the view's origin.
        zoom.localPosition = new Vector3(200, 0, 0);

        GameObject popup = Make(go, "MissionPopup", typeof(NewProgressionMissionPopup));
        MissionVideoQuery video = Add<MissionVideoQuery>(popup, "Video");
        Set(video, "_videoButton", Button(video.gameObject, "VideoButton"));
        Set(popup.GetComponent<NewProgressionMissionPopup>(), "Background", Make(popup, "Background", typeof(Image)),
            "Title", Label(popup, "Title", "").gameObject, "Description", Label(popup, "Description", "").gameObject,
            "Header", Add<Image>(popup, "Header"),
            "Cost", Label(popup, "Cost", "").gameObject, "QueryObject", video);
        popup.SetActive(false);

        // Play and Unlock start hidden, while NextMission stays visible.
        Button play = Button(go, "PlayButton");
        Label(play.gameObject, "Label", "Play");
        play.gameObject.SetActive(false);
        Button unlock = Button(go, "UnlockButton");
        unlock.gameObject.SetActive(false);
        Button next = Button(go, "NextMissionButton");
        Label(next.gameObject, "Label", "Next mission");
        // Alternating name and value: each even entry is a field name, and the entry after it is
        // what Trees sets on every tree. The welding spot is made under the prefabs root.
        object[] shared =
        {
            "ScrollRect", view.GetComponent<ScrollRect>(), "MissionPopup", popup, "NextMissionButton", next.gameObject,
            "PlayButton", play.gameObject, "UnlockButton", unlock.gameObject, "UnlockCost", Label(unlock.gameObject, "Cost", ""),
            "NodeZoomLocation", zoom, "WeldingSpotObject", Make(prefabs, "WeldingSpot", typeof(Image)), "Header", Art("mission_header"),
        };
        MainSceneContent.Trees(view, shared);
    }

    /// <summary>
    /// Creates one inactive popup per Utils.Popups value, named "Popups/" plus the value. All of
    /// them share the same labels, picture, close button and OK button.
    /// </summary>
    private static void Popups(GameObject canvas)
    {
        foreach (Utils.Popups type in Enum.GetValues(typeof(Utils.Popups)))
        {
            Popup popup = Add<Popup>(canvas, "Popups/" + type);
            GameObject go = popup.gameObject;
            popup.PopupType = type;
            GameObject picture = Make(go, "Picture", typeof(Image));
            Set(popup, "headerLabel", Label(go, "Header", ""), "descLabel", Label(go, "Description", ""), "priceLabel", Label(go, "Price", ""),
                "skuLabel", Label(go, "Sku", ""), "sourceLabel", Label(go, "Source", ""), "picture", picture.GetComponent<Image>(),
                "button1", Button(go, "CloseButton"));
            // The OK button's object goes to button2Obj and gets the "button_ok" art.
            popup.button2Obj = Button(go, "OkButton").gameObject;
            popup.button2Obj.GetComponent<Image>().sprite = Art("button_ok");
            popup.extraText3 = Label(go, "ExtraText", "").gameObject;
            // Only the King of the Hill popup gets the leaderboard button and the record labels.
            if (type == Utils.Popups.KingOfTheHill)
            {
                Button(go, "LeaderboardButton");
                Label(go, "WorldRecord", "World record");
                Label(go, "TopScoreBlings", "*");
            }
            if (type == Utils.Popups.CharacterSelect)
            {
                foreach (CarID car in Enum.GetValues(typeof(CarID)))
                {
                    // One button per CarID passes the car's numeric value as text; a CarID whose
                    // value is 2 passes "2".
                    Button(go, "Cars/" + car, popup, "SelectCar", ((int)car).ToString());
                }
            }
            // The picture and the popup both start hidden.
            picture.SetActive(false);
            go.SetActive(false);
        }
    }
}
