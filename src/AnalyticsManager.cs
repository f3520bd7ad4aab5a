/*
 * Game-wide analytics entry point. It is a singleton that, once Init has built its wrapper list,
 * forwards each logging call to a FirebaseWrapper and then a GAWrapper, so every event reaches
 * both back ends. Most methods are plain loops over that list. A few build the event string first:
 * product purchases, and node-state and mission events, which fold in GameManager's activeTree.
 * LogEventFacebook also filters repeat logins and logouts through flags on PlayerData. The two
 * Facebook purchase methods skip the wrappers and call the Facebook SDK directly, and only outside
 * debug builds.
 */
using Firebase.Analytics;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager : SingletonBase<AnalyticsManager> {
    /// <summary>
    /// Passed to LogMissionEvent, where the member name becomes the last segment of the event
    /// string; e.g. Won for mission 12 gives MissionEvents:&lt;activeTree&gt;:12:Won.
    /// </summary>
    public enum MissionEvent {
            Started,
            Won,
            Lost,
            Restarted,
            Quit
        }

        /// <summary>
        /// Purchase stage used by LogEventProduct; its name becomes the third colon-separated
        /// segment of the event string.
        /// </summary>
        public enum ProductStateEnum {
            PurchaseStarted,
            PurchaseSuccess,
            PurchaseCanceled,
            PurchaseFail,
            PurchaseOpened
        }

        public enum SkinAnalytics {
            OnClickUnlockSkinIAP,
            OnClickUnlockSkinPrizeMachine,
            OnClickUnlockSkinUpgrade
        }

        public enum PrizeMachineAnalytics {
            OnClickPrizeMachine,
            OnPrizeWon
        }

        public enum SportsFacebookEvents
        {
            Login,
            Logout,
            RewardsGained,
            TicketsGained
        }

        public enum EveryplayAnalytics
        {
            OpenedEveryplay,
            StartedUploading,
            UploadCanceled,
            UploadComplete
        }

        /// <summary>
        /// Chooses a category/action pair in BaseWrapper.LogEventCustom. Some members also need
        /// fixed keys in the parameter dictionary there: IAPClicked needs SKU, FirstMission needs
        /// Level and Type, StartKoth needs kothID and FirstTimeFlow needs Part.
        /// </summary>
        public enum SportsCustomEventType
        {
            StartMission,
            StartNormalMatchAI,
            StartNormalMatch2P,
            MissionModeRewardUpgraded,
            MissionModeNormalReward,
            MatchModeRewardUpgraded,
            MatchModeNormalReward,
            TwoVsTwoClicked,
            TwoVsTwoDismissed,
            IAPClicked,
            MissionSkipped,
            MissionResult,
            FirstMission,
            StartKoth,
            FirstTimeFlow,
            GameResult,
            KothResult,
            FirstTimeInStore
        }

        /// <summary>
        /// Name/value pair that holds every value as a string; the int and float constructors
        /// convert with ToString, so float text follows the current culture.
        /// </summary>
        public class AnalyticsParameter
        {
            public string paramName;
            public string paramValue;

            public AnalyticsParameter(string name, string value) {
                this.paramName = name;
                this.paramValue = value;
            }

            public AnalyticsParameter(string name, int value) {
                this.paramName = name;
                this.paramValue = value.ToString();
            }

            public AnalyticsParameter(string name, float value) {
                this.paramName = name;
                this.paramValue = value.ToString();
            }
        }

        // wrappers referenza
        FirebaseWrapper _firebaseWrapper;
        GAWrapper _gaWrapper;

        // list containing both
        IList<IAnalyticsWrapper> _analytics;

        /// <summary>
        /// Coroutine that builds the wrapper list. Run it, for example with StartCoroutine, before
        /// any Log call, because every method loops over _analytics and would throw on null.
        /// Insertion order means Firebase gets each event before GameAnalytics. It yields one frame
        /// after setup.
        /// </summary>
        public System.Collections.IEnumerator Init() {
            _analytics = new List<IAnalyticsWrapper>();
            _firebaseWrapper = new FirebaseWrapper();
            _gaWrapper = new GAWrapper();
            _analytics.Add(_firebaseWrapper);
            _analytics.Add(_gaWrapper);

            yield return null;
        }

    protected override void OnAwake() {

    }
    /// <summary>
    /// Logs the event product.
    /// </summary>
    /// <param name="productState">Product state.</param>
    /// <param name="productSKU">Product SKU.</param>
    public void LogEventProduct (string location, ProductStateEnum productState, string productSKU) {
        // Builds ProductPurchase:SKU:State:location. E.g. SKU coins_100, PurchaseSuccess and
        // location Store give ProductPurchase:coins_100:PurchaseSuccess:Store, which
        // FirebaseWrapper splits into event ProductPurchase with parameter
        // coins_100=PurchaseSuccess and Value=Store.
        for (int i = 0; i < _analytics.Count; i++)
        {
            _analytics[i].LogEvent("ProductPurchase:" + productSKU + ":" + productState.ToString() + ":" + location);
        }
    }

    public void LogEvent (string name) {
        for (int i = 0; i < _analytics.Count; i++)
        {
            _analytics[i].LogEvent(name);
        }
    }

    /// <summary>
    /// The 2-D array is passed on as is; the wrappers turn its rows into a dictionary keyed by
    /// column 0 instead of building a colon string.
    /// </summary>
    public void LogEvent (string name, string[,] parameters) {
        for (int i = 0; i < _analytics.Count; i++)
        {
            _analytics[i].LogEvent(name, parameters);
        }
    }

    /// <summary>
    /// Each numeric overload forwards to the matching wrapper overload, where the number is
    /// converted to float and sent as the event value.
    /// </summary>
    public void LogEvent (string name, string paramName, double param) {
        for (int i = 0; i < _analytics.Count; i++)
        {
            _analytics[i].LogEvent(name, paramName, param);
        }
    }

    public void LogEvent (string name, string paramName, float param) {
        for (int i = 0; i < _analytics.Count; i++)
        {
            _analytics[i].LogEvent(name, paramName, param);
        }
    }

    public void LogEvent(string name, string paramName, long param)
    {
        for (int i = 0; i < _analytics.Count; i++){
            _analytics[i].LogEvent(name, paramName, param);
        }
    }

    public void LogEvent (string name, string paramName, int param) {
        for (int i = 0; i < _analytics.Count; i++)
        {
            _analytics[i].LogEvent(name, paramName, param);
        }
    }

    public void LogEventMenuEntered(string menu) {
        for (int i = 0; i < _analytics.Count; i++)
        {
            _analytics[i].LogEventMenuEntered(menu);
        }
    }

    public void LogEventMenuExited(string menu) {
        for (int i = 0; i < _analytics.Count; i++)
        {
            _analytics[i].LogEventMenuExited(menu);
        }
    }

    /// <summary>
    /// Logs the event season end.
    /// </summary>
    /// <param name="rank">Rank.</param>
    public void LogEventSeasonEnd ( string rank ) {
        for (int i = 0; i < _analytics.Count; i++)
        {
            _analytics[i].LogEventSeasonEnd(rank);
        }
    }

    /// <summary>
    /// A null dictionary is fine for types that need no parameters; types that read fixed keys
    /// throw inside the wrapper when it is null or lacks the key.
    /// </summary>
    public void LogEventCustom ( SportsCustomEventType type , Dictionary<string , string> analyticsParameters = null) {
        for (int i = 0; i < _analytics.Count; i++)
        {
            _analytics[i].LogEventCustom(type, analyticsParameters);
        }
    }

    public void LogEventCoinsSpent ( string eventName , string param , int value ) {
        for (int i = 0; i < _analytics.Count; i++)
        {
            _analytics[i].LogEventCoinsSpent(eventName, param, value);
        }
    }

    public void LogEventTicketsSpent ( string eventName , string param , int value ) {
        for (int i = 0; i < _analytics.Count ;i++)
        {
            _analytics[i].LogEventTicketsSpent(eventName, param, value);
        }
    }

    /// <summary>
    /// value defaults to NaN, which the wrappers treat as no value; only RewardsGained and
    /// TicketsGained send it on.
    /// </summary>
    public void LogEventFacebook ( SportsFacebookEvents type , Dictionary<string , string> analyticsParameters = null ,float value = float.NaN ) {
        // Login and Logout each pass through only while their PlayerData flag is false. The flag
        // is set before the wrappers are called, so every later call of that type returns early.
        if(type == SportsFacebookEvents.Login){
            if(SingletonBase<GameManager>.instance.PlayerData.hasLoggedInToFacebook){
                return;
            }else{
                SingletonBase<GameManager>.instance.PlayerData.hasLoggedInToFacebook = true;
            }
        }

        if(type == SportsFacebookEvents.Logout){
            if(SingletonBase<GameManager>.instance.PlayerData.hasLoggedOutOfFacebook){
                return;
            }else{
                SingletonBase<GameManager>.instance.PlayerData.hasLoggedOutOfFacebook = true;
            }
        }

        for (int i = 0; i < _analytics.Count; i++){
            _analytics[i].LogEventFacebook(type, analyticsParameters, value);
        }
    }

    public void LogEventOutgoing(string target, string url)
    {
        for (int i = 0; i < _analytics.Count; i++)
        {
            _analytics[i].LogEventOutgoing(target, url);
        }
    }

    public void LogEventNodeStateChanged(Serializer.TreeNodeDataObject.NodeStateEnum newNodeState, Serializer.TreeNodeDataObject.NodeStateEnum oldNodeState, Serializer.TreeNodeDataObject node)
    {
        for (int i = 0; i < _analytics.Count; i++){
            // The category reads GameManager.activeTree at call time, giving
            // MissionProgression:<activeTree>:<node id>:<new state> once the wrapper appends its
            // parts.
            _analytics[i].LogEventNodeStateChanged(newNodeState, oldNodeState, node, "MissionProgression:" + SingletonBase<GameManager>.instance.activeTree);
        }
    }

    public void LogMissionEvent(MissionEvent missionEvent, int missionId)
    {
        for (int i = 0; i < _analytics.Count; i++)
        {
            // Like node changes, the category embeds the active tree, giving
            // MissionEvents:<activeTree>:<missionId>:<event>.
            _analytics[i].LogMissionEvent(missionEvent, missionId, "MissionEvents:" + SingletonBase<GameManager>.instance.activeTree);
        }
    }

    public void LogFirstTimeFlow(int phase)
    {
        for (int i = 0; i < _analytics.Count; i++)
        {
            _analytics[i].LogFirstTimeFlow(phase);
        }
    }

    public void LogEventEveryplay(EveryplayAnalytics eventType, EveryplayMetadata metadata)
    {
        for (int i = 0; i < _analytics.Count; i++)
        {
            _analytics[i].LogEventEveryplay(eventType, metadata);
        }
    }

    public void LogEventSkinAnalytics(SkinAnalytics eventType, SkinGroups skinGroup, string skinId)
    {
        for (int i = 0; i < _analytics.Count; i++)
        {
            _analytics[i].LogEventSkin(eventType, skinGroup, skinId);
        }
    }

    public void LogEventPrizeMachineAnalytics(PrizeMachineAnalytics eventType, string data)
    {
        for (int i = 0; i < _analytics.Count; i++)
        {
            _analytics[i].LogEventPrizeMachine(eventType, data);
        }
    }

    public void LogFacebookPurchasedEvent(int numItems, string contentType, string contentId, string currency, double price){
        // Reports a finished purchase straight to the Facebook SDK, outside the wrapper list;
        // price is narrowed from double to float for FB.LogPurchase.
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters["fb_num_items"] = numItems;
        eventParameters["fb_content_type"] = contentType;
        eventParameters["fb_content_id"] = contentId;
        eventParameters["fb_currency"] = currency;
        // Debug builds skip the SDK call, so purchases made in test builds are never sent to
        // Facebook.
        if (!Debug.isDebugBuild)
        {
            Facebook.Unity.FB.LogPurchase((float)price, currency, eventParameters);
        }
    }

    /// <summary>
    /// Same pattern for the fb_mobile_initiated_checkout app event: the bool is sent as 1 or 0, and
    /// totalPrice becomes the float value.
    /// </summary>
    public void LogFacebookInitiatedCheckoutEvent(string contentId, string contentType, int numItems, bool paymentInfoAvailable, string currency, double totalPrice){
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters["fb_content_id"] = contentId;
        eventParameters["fb_content_type"] = contentType;
        eventParameters["fb_num_items"] = numItems;
        eventParameters["fb_payment_info_available"] = paymentInfoAvailable ? 1 : 0;
        eventParameters["fb_currency"] = currency;
        if (!Debug.isDebugBuild)
        {
            Facebook.Unity.FB.LogAppEvent("fb_mobile_initiated_checkout", (float)totalPrice, eventParameters);
        }
    }

}
