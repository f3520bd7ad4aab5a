using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using NewIAPSetup;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Holds the player's data and the game's catalogues for the whole run. At start it loads the
/// saved player, starts every manager in turn and then shows the main screen.
/// </summary>
public class GameManager : SingletonBase<GameManager>
{
    /// <summary>
    /// One helmet of the catalogue.
    /// </summary>
    [Serializable]
    public class HelmetData
    {
        public int id;
        public Utils.UnlockedBy unlockedBy;
    }

    private const string SaveFileName = "playerdata.json";

    #region Serialized Fields

    [SerializeField] private List<CarData> _cars = new List<CarData>();
    [SerializeField] private List<Arena> _levels = new List<Arena>();
    [SerializeField] private List<HelmetData> _helmets = new List<HelmetData>();
    /// <summary>
    /// Upgrade points that fully upgrade a car.
    /// </summary>
    [SerializeField] private int _upgradePointsPerCar = 30;

    public KothChallengeManager kothChallengeManager = new KothChallengeManager();
    /// <summary>
    /// In debug builds, whether IAPManager reports a payment in progress.
    /// </summary>
    public bool CheckPaymentProcessingInDebugMode;
    public string CrosspromoTitle = string.Empty;
    public string CrosspromoARTitle = string.Empty;
    public Dictionary<string, string> CrossPromoLinks = new Dictionary<string, string>();

    #endregion

    #region Public Fields

    public Serializer.PlayerDataObject PlayerData;
    public PlayfabManager PlayfabManager;
    public MatchSettings matchSettings = new MatchSettings();
    public StoreInfo daStoreInfo = new StoreInfo();
    public LeaderBoard GetLeaderBoard = new LeaderBoard();
    public SocialAchievementsManager SAM = new SocialAchievementsManager();
    /// <summary>
    /// The screen's height-to-width ratio relative to the 1080x1920 reference.
    /// </summary>
    public float resolutionRatio = 1f;
    /// <summary>
    /// Name of the mission tree on show.
    /// </summary>
    public string activeTree = string.Empty;
    public Utils.Scenes activeScene;
    public Utils.GameMode selectedGameMode;
    public Utils.SportsType lastActiveSports;
    public Utils.SpecialEventType lastActiveEvent;
    public int footballScore1;
    public int footballScore2;
    public int matchLength;
    /// <summary>
    /// True for a new player until the main menu is first entered.
    /// </summary>
    public bool firstTimeInMainMenu;
    public bool firstTimeInMainMenuThisLaunch = true;
    /// <summary>
    /// True while a sign-in to the achievements service is pending.
    /// </summary>
    public bool loadingSocial;
    public List<int> unlockableNodes = new List<int>();
    /// <summary>
    /// Id of the node whose mission was just finished, -1 when none.
    /// </summary>
    public int finishedNode = -1;
    /// <summary>
    /// Id of the mission started from the tree, -1 when none.
    /// </summary>
    public int missionThatWasPlayed = -1;

    /// <summary>
    /// Whether the achievements service has been prepared.
    /// </summary>
    public bool achievementsInit
    {
        get { return SAM.Initialized; }
    }

    #endregion

    private bool _saveRequested;

    private static string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, SaveFileName); }
    }

    #region Start

    protected override void OnAwake()
    {
        DontDestroyOnLoad(gameObject);
        resolutionRatio = (float)Screen.height / Screen.width / (1920f / 1080f);
        FillCatalogues();
        daStoreInfo.updateAvailable = false;
        daStoreInfo.currentStoreVersion = CurrentBundleVersion.version;
        PlayerData = LoadGame();
        PlayfabManager = new PlayfabManager();
        GetLeaderBoard.LoadScoresFromLeaderboard();
    }

    /// <summary>
    /// Starts the managers one after another, then shows the main screen.
    /// </summary>
    private IEnumerator Start()
    {
        if (AnalyticsManager.Instance != null) yield return AnalyticsManager.Instance.Init();
        if (ContentProvider.Instance != null) yield return ContentProvider.Instance.Init();
        yield return PlayfabManager.Init();
        if (IAPManager.Instance != null) yield return IAPManager.Instance.Init();
        if (MenuManager.Instance != null) yield return MenuManager.Instance.Init();
        if (NewBobbleheadManager.Instance != null) yield return NewBobbleheadManager.Instance.Init();
        NewBobbleheadUIScript bobbleheadUI = FindObjectOfType<NewBobbleheadUIScript>();
        if (bobbleheadUI != null) yield return bobbleheadUI.Init();
        NewIAPShop shop = FindObjectOfType<NewIAPShop>();
        if (shop != null) yield return shop.Init();
        if (TicketManager.Instance != null) yield return TicketManager.Instance.Init();

        MenuHandler menuHandler = FindObjectOfType<MenuHandler>();
        if (menuHandler == null)
        {
            Debug.LogWarning("No MenuHandler in the scene: the main screen is not shown.");
            yield break;
        }
        menuHandler.TransitionToNextScreen(Utils.Menus.Main);
        // The main menu's bobblehead is found only once its screen is active.
        if (bobbleheadUI == null && (bobbleheadUI = FindObjectOfType<NewBobbleheadUIScript>()) != null)
        {
            yield return bobbleheadUI.Init();
        }
    }

    /// <summary>
    /// Builds the car and level catalogues from CarID and LevelID when none were set: each is
    /// named by its id's name and unlocked by the slot machine, but for the starting car 0.
    /// </summary>
    private void FillCatalogues()
    {
        if (_cars.Count == 0)
        {
            foreach (CarID car in Enum.GetValues(typeof(CarID)))
            {
                Utils.UnlockedBy unlockedBy = (int)car == 0 ? Utils.UnlockedBy.Start : Utils.UnlockedBy.SlotMachine;
                _cars.Add(new CarData { id = (int)car, localizationKey = car.ToString(), unlockedBy = unlockedBy });
            }
        }
        if (_levels.Count == 0)
        {
            foreach (LevelID level in Enum.GetValues(typeof(LevelID)))
            {
                _levels.Add(new Arena { id = (int)level, nameKey = level.ToString(), unlockedBy = Utils.UnlockedBy.SlotMachine });
            }
        }
    }

    #endregion

    #region Saving

    private Serializer.PlayerDataObject LoadGame()
    {
        if (File.Exists(SavePath))
        {
            Serializer.PlayerDataObject saved = JsonConvert.DeserializeObject<Serializer.PlayerDataObject>(File.ReadAllText(SavePath));
            if (saved != null)
            {
                return saved;
            }
        }
        firstTimeInMainMenu = true;
        return new Serializer.PlayerDataObject();
    }

    /// <summary>
    /// Marks the player data to be written at the end of the frame.
    /// </summary>
    public void SaveGame()
    {
        _saveRequested = true;
    }

    /// <summary>
    /// Writes the player data at once.
    /// </summary>
    public void SaveGameNow()
    {
        _saveRequested = false;
        try
        {
            File.WriteAllText(SavePath, JsonConvert.SerializeObject(PlayerData));
        }
        catch (IOException e)
        {
            Debug.LogError("The game could not be saved: " + e.Message);
        }
    }

    /// <summary>
    /// Writes the save asked for during the frame, after the frame's updates.
    /// </summary>
    private void LateUpdate()
    {
        if (_saveRequested)
        {
            SaveGameNow();
        }
    }

    /// <summary>
    /// The app goes to the background: the player leaves, as on quit.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            OnApplicationQuit();
        }
    }

    /// <summary>
    /// The player leaves the game: the notifications are scheduled anew and the game is saved.
    /// </summary>
    private void OnApplicationQuit()
    {
        NotificationHandler.SetAllNotifications();
        SaveGameNow();
    }

    #endregion

    #region Catalogues

    public CarData GetCar(int carId)
    {
        return _cars.Find(car => car.id == carId);
    }

    public Arena GetLevel(int levelId)
    {
        return _levels.Find(level => level.id == levelId);
    }

    /// <summary>
    /// Ids of the items of that type, unlocked that way, that the player does not own.
    /// </summary>
    public HashSet<int> GetLockedItems(Utils.ItemType type, Utils.UnlockedBy unlockedBy)
    {
        HashSet<int> locked = new HashSet<int>();
        switch (type)
        {
            case Utils.ItemType.Car:
                foreach (CarData car in _cars)
                {
                    if (car.unlockedBy == unlockedBy)
                    {
                        locked.Add(car.id);
                    }
                }
                break;
            case Utils.ItemType.Level:
                foreach (Arena level in _levels)
                {
                    if (level.unlockedBy == unlockedBy)
                    {
                        locked.Add(level.id);
                    }
                }
                break;
            case Utils.ItemType.Helmet:
                foreach (HelmetData helmet in _helmets)
                {
                    if (helmet.unlockedBy == unlockedBy)
                    {
                        locked.Add(helmet.id);
                    }
                }
                break;
        }
        HashSet<int> owned = OwnedItems(type);
        if (owned != null)
        {
            locked.ExceptWith(owned);
        }
        return locked;
    }

    /// <summary>
    /// Gives the player the item, announces it and saves.
    /// </summary>
    public void AddItemToPlayersCollection(Utils.ItemType type, int id)
    {
        HashSet<int> owned = OwnedItems(type);
        if (owned == null || !owned.Add(id))
        {
            return;
        }
        if (type == Utils.ItemType.Car)
        {
            SportsEventManager.AddSportsEvent(SportsEvents.Car_Gained, id);
            SportsEventManager.AddSportsEvent(SportsEvents.Car_Unlocked_Directly, null);
        }
        else if (type == Utils.ItemType.Level)
        {
            SportsEventManager.AddSportsEvent(SportsEvents.Level_Gained, id);
            SportsEventManager.AddSportsEvent(SportsEvents.Level_Unlocked_Directly, null);
        }
        SaveGame();
    }

    private HashSet<int> OwnedItems(Utils.ItemType type)
    {
        switch (type)
        {
            case Utils.ItemType.Car: return PlayerData.openCarIds;
            case Utils.ItemType.Level: return PlayerData.openLevelIds;
            case Utils.ItemType.Helmet: return PlayerData.openHelmetIds;
            default: return null;
        }
    }

    public int[] HashSetToIntArray(HashSet<int> set)
    {
        int[] array = new int[set.Count];
        set.CopyTo(array);
        return array;
    }

    /// <summary>
    /// Upgrade points the car still needs to be fully upgraded.
    /// </summary>
    public int MissingUpgradePointsForCar(int carId)
    {
        int owned;
        PlayerData.characterUpgradePoints.TryGetValue(carId - 1, out owned);
        return Mathf.Max(0, _upgradePointsPerCar - owned);
    }

    /// <summary>
    /// Builds the character object of a car: a root named after the car with one child per skin
    /// group shown, named after the skin worn there (the skin argument when useSkinId is set, else
    /// the outfit's, else the player's saved outfit's; "default" when none). The layer name is
    /// kept as the objects' tag.
    /// </summary>
    public GameObject GetThumbnail(int carId, bool isPlayer1, int helmetId, List<SkinGroups> disabledSkinGroups, bool useSkinId,
        SportsCustomOutfit outfit, string skinId, bool isPreview, string layerName, int sortingOrder)
    {
        if (outfit == null && !useSkinId && SkinManager.Instance != null)
        {
            outfit = SkinManager.Instance.GetCustomOufit((CarID)carId, isPlayer1);
        }
        GameObject root = new GameObject(((CarID)carId).ToString());
        root.tag = layerName;
        foreach (SkinGroups group in Enum.GetValues(typeof(SkinGroups)))
        {
            if (disabledSkinGroups != null && disabledSkinGroups.Contains(group))
            {
                continue;
            }
            string partId = null;
            if (useSkinId)
            {
                partId = skinId;
            }
            else if (outfit != null && outfit.SkinsetGroupToSkinsetID != null)
            {
                outfit.SkinsetGroupToSkinsetID.TryGetValue(group, out partId);
            }
            if (group == SkinGroups.Helmet && helmetId >= 0)
            {
                partId = "helmet" + helmetId;
            }
            GameObject part = new GameObject(string.IsNullOrEmpty(partId) ? "default" : partId);
            part.tag = layerName;
            part.transform.SetParent(root.transform, false);
        }
        return root;
    }

    #endregion

    #region Economy

    /// <summary>
    /// Updates what shows the coin count after coins were added to PlayerData.
    /// </summary>
    public void AddCoins(int amount)
    {
        CoinCountUpdater.CoinsAddedFrom(Vector3.zero);
    }

    /// <summary>
    /// Reports coins gained and where from.
    /// </summary>
    public void GotIncomeFromSource(int amount, string source)
    {
        if (AnalyticsManager.Instance != null)
        {
            AnalyticsManager.Instance.LogEvent("Ingame Currency Gained:Coins gained:" + source, "amount", amount);
        }
        else
        {
            Debug.Log("Coins gained: " + amount + " from " + source);
        }
    }

    /// <summary>
    /// Has the store manager check the receipts waiting for validation.
    /// </summary>
    public void CheckReceipts()
    {
        if (IAPManager.Instance != null)
        {
            IAPManager.Instance.ManualCheck();
        }
    }

    #endregion

    #region Misc

    /// <summary>
    /// Orders the main menu's sport cards: Football first, then the others in their enum order.
    /// </summary>
    public void SetDefaultFTFCardOrder()
    {
        Dictionary<string, int> times = new Dictionary<string, int>();
        times[Utils.SportsType.Football.ToString()] = 0;
        foreach (Utils.SportsType sport in Enum.GetValues(typeof(Utils.SportsType)))
        {
            if (!times.ContainsKey(sport.ToString()))
            {
                times.Add(sport.ToString(), times.Count);
            }
        }
        PlayerData.FirstTimeFlowTimes = times;
        SaveGame();
    }

    /// <summary>
    /// The time from the time server; the device clock stands in for it.
    /// </summary>
    public DateTime GetServerTime()
    {
        return DateTime.Now;
    }

    /// <summary>
    /// The server time when known, else the device's.
    /// </summary>
    public DateTime GetServerOrDeviceTime()
    {
        return GetServerTime();
    }

    #endregion
}
