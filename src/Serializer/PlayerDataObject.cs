using System;
using System.Collections.Generic;

namespace Serializer
{
    /// <summary>
    /// Everything saved about the player. A new object is a new player: car 0 owned, some coins,
    /// a full set of tickets and every collection created. Saved as JSON by GameManager.
    /// </summary>
    public class PlayerDataObject
    {
        #region Progress

        /// <summary>
        /// Step of the first-time flow; 30 and above means the flow is over.
        /// </summary>
        public int gamePhase = 0;
        public bool FirstTimeFlowDone;
        /// <summary>
        /// Sport name to its place in the main menu's card order (smaller comes first).
        /// </summary>
        public Dictionary<string, int> FirstTimeFlowTimes = new Dictionary<string, int>();
        public string CarouselTarget = string.Empty;
        /// <summary>
        /// Mission tree name to the id of the node last selected in it.
        /// </summary>
        public Dictionary<string, int> LastSelectedNode = new Dictionary<string, int>();
        public Dictionary<int, TreeNodeDataObject> NodeStates = new Dictionary<int, TreeNodeDataObject>();
        public Dictionary<int, MissionDataObject> MissionStates = new Dictionary<int, MissionDataObject>();
        public Dictionary<int, RewardDataObject> RewardStates = new Dictionary<int, RewardDataObject>();
        /// <summary>
        /// Best score in the current King of the Hill challenge, -1 when none.
        /// </summary>
        public int currentKothScore = -1;
        /// <summary>
        /// Day of the last daily reward given, 0 before the first.
        /// </summary>
        public int dailyRewardDay;
        /// <summary>
        /// When the next daily reward is due.
        /// </summary>
        public DateTime nextDailyRewardTime;

        #endregion

        #region Currencies

        public int coins = 200;
        /// <summary>
        /// Coins granted while the game was not running; moved into coins at start.
        /// </summary>
        public int pendingCoins;
        public int tickets = 5;
        public int MaxTickets = 5;
        /// <summary>
        /// Tickets handed out that the player has not tapped to claim yet.
        /// </summary>
        public int UnclaimedTickets;
        /// <summary>
        /// When the ticket refill clock last ticked.
        /// </summary>
        public DateTime LastTicketTime;

        #endregion

        #region Collection

        public HashSet<int> openCarIds = new HashSet<int> { 0 };
        public HashSet<int> openLevelIds = new HashSet<int>();
        public HashSet<int> openHelmetIds = new HashSet<int>();
        /// <summary>
        /// Owned skin parts, each as SkinID followed by the SkinGroups name.
        /// </summary>
        public List<string> UnlockedParts = new List<string>();
        /// <summary>
        /// Car id minus one to the upgrade points gained for that car.
        /// </summary>
        public Dictionary<int, int> characterUpgradePoints = new Dictionary<int, int>();
        /// <summary>
        /// Saved outfits, keyed by car id followed by "_p1" or "_p2".
        /// </summary>
        public Dictionary<string, SportsCustomOutfit> CustomOutfits = new Dictionary<string, SportsCustomOutfit>();

        #endregion

        #region Store

        public SKUDataObject[] PurchasedProducts = new SKUDataObject[0];
        /// <summary>
        /// Products whose receipts still wait for validation.
        /// </summary>
        public List<string> purchaseReceipts = new List<string>();
        /// <summary>
        /// SKU of a timed offer to when the player first saw it.
        /// </summary>
        public Dictionary<string, DateTime> TimedBundleSeen = new Dictionary<string, DateTime>();

        #endregion

        #region Messages and social

        public int CurrentBobbleheadIndex;
        public SerializableDictionary<int, int> ShownBobbleheadMessages = new SerializableDictionary<int, int>();
        public bool pushNotificationPermissionAsked;
        public DateTime pushNotificationTurnedDown;
        /// <summary>
        /// Notification name to the id it was scheduled with, -1 when none.
        /// </summary>
        public Dictionary<string, int> notificationIDs = new Dictionary<string, int>();
        public bool hasLoggedInToFacebook;
        public bool hasLoggedOutOfFacebook;
        /// <summary>
        /// Whether the last sign-in to the achievements service succeeded.
        /// </summary>
        public bool askLogin;
        public bool fbLikeRewardReclaimed;

        #endregion
    }
}
