/*
 * Shared analytics wrapper that turns each typed logging call into one colon-separated event
 * string, plus an optional float value, and hands it to SendAnalytic. Subclasses override
 * SendAnalytic to send the string to a back end; the base version only writes it to the Unity log.
 * NaN marks no value throughout: the plain overloads pass it, and the numeric overloads convert
 * their number to float. LogEventCustom and LogEventFacebook read required keys from the supplied
 * dictionary. The 2-D array overload is the one path that goes to AnalyticsController.Event
 * instead of SendAnalytic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseWrapper : IAnalyticsWrapper {
    public BaseWrapper () {}

    /// <summary>
    /// Default sink that logs the finished string and ignores val; FirebaseWrapper and GAWrapper
    /// override it with real sends.
    /// </summary>
    protected virtual void SendAnalytic (string finalEventString, float val = float.NaN) {
        Debug.Log(finalEventString);
    }

    public void LogEvent (string name) {
        SendAnalytic(name, float.NaN);
    }

    /// <summary>
    /// double and long are cast to float, so large values lose precision; e.g. a long of 16777217
    /// arrives as 16777216.
    /// </summary>
    public void LogEvent (string name, string paramName, double param) {
        SendAnalytic(name, (float)param);
    }

    public void LogEvent (string name, string paramName, float param) {
        SendAnalytic(name, param);
    }

    public void LogEvent (string name, string paramName, long param) {
        SendAnalytic(name, (float)param);
    }

    public void LogEvent (string name, string paramName, int param) {
        SendAnalytic(name, (float)param);
    }

    public void LogEvent(string name, string[,] parameters)
    {
        // Each row becomes one dictionary entry. Column 0 is the key, and columns 1 to n-1 are
        // joined with commas; e.g. row {Level, 3, Hard} gives Level=3,Hard. A repeated key makes
        // Dictionary.Add throw ArgumentException, and zero rows send an empty dictionary.
        Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();
        for (int i = 0; i < parameters.GetLength(0); i++)
        {
            string paramName = parameters[i, 0];
            string paramValue = string.Empty;

            for (int j = 1; j < parameters.GetLength(1); j++)
            {
                paramValue += parameters[i, j];
                // Adds a comma only between values, never after the last column.
                if (j + 1 < parameters.GetLength(1))
                {
                    paramValue += ",";
                }
            }

            analyticsParameters.Add(paramName, paramValue);
        }

        AnalyticsController.Event(name, new string[] { "Multi" }, analyticsParameters);
    }

    public void LogEventMenuEntered(string menu) {
        SendAnalytic("MenuEntered:" + menu);
    }

    public void LogEventMenuExited(string menu) {
        SendAnalytic("MenuExited:" + menu);
    }

    public void LogEventCustom ( AnalyticsManager.SportsCustomEventType type , Dictionary<string , string> analyticsParameters = null) {
        string category = string.Empty;
        string action = string.Empty;
        bool inline = false;
        // Maps the event type to a category and optional action. Inline types send their own
        // string inside the switch and skip the generic builder below.
        switch (type)
        {
            case AnalyticsManager.SportsCustomEventType.StartMission:
                category = "GameType";
                action = "Challenge";
                break;
            case AnalyticsManager.SportsCustomEventType.StartNormalMatchAI:
                category = "GameType";
                action = "1PMatch";
                break;
            case AnalyticsManager.SportsCustomEventType.StartNormalMatch2P:
                category = "GameType";
                action = "2PMatch";
                break;
            case AnalyticsManager.SportsCustomEventType.MissionModeRewardUpgraded:
                category = "GameReward";
                action = "ChallengeRewardAd";
                break;
            case AnalyticsManager.SportsCustomEventType.MissionModeNormalReward:
                category = "GameReward";
                action = "ChallengeReward";
                break;
            case AnalyticsManager.SportsCustomEventType.MatchModeRewardUpgraded:
                category = "GameReward";
                action = "MatchRewardAd";
                break;
            case AnalyticsManager.SportsCustomEventType.MatchModeNormalReward:
                category = "GameReward";
                action = "MatchReward";
                break;
            case AnalyticsManager.SportsCustomEventType.TwoVsTwoClicked:
                category = "TwoVsTwo";
                action = "Started";
                break;
            case AnalyticsManager.SportsCustomEventType.TwoVsTwoDismissed:
                category = "TwoVsTwo";
                action = "Dismissed";
                break;
            // IAPClicked, FirstMission, StartKoth and FirstTimeFlow index analyticsParameters
            // directly. The dictionary must be non-null and hold their key, or a
            // NullReferenceException or KeyNotFoundException is thrown.
            case AnalyticsManager.SportsCustomEventType.IAPClicked:
                inline = true;
                category = "IAP";                
                action = "SKU:" + analyticsParameters["SKU"];
                SendAnalytic(category + ":" + action);
                break;
            case AnalyticsManager.SportsCustomEventType.MissionSkipped:
                // No action is set, so the builder below sends the category followed only by the
                // parameter segments.
                category = "ChallengeSkipped";
                break;
            case AnalyticsManager.SportsCustomEventType.MissionResult:
                category = "MatchResults";
                action = "ChallengeResult";
                break;
            case AnalyticsManager.SportsCustomEventType.GameResult:
                category = "MatchResults";
                action = "GameResult";
                break;
            case AnalyticsManager.SportsCustomEventType.KothResult:
                category = "MatchResults";
                action = "KothResult";
                break;
            case AnalyticsManager.SportsCustomEventType.FirstMission:
                inline = true;
                category = "FirstMission";
                SendAnalytic(category + ":" + analyticsParameters["Level"] + ":" + analyticsParameters["Type"]);
                break;
            case AnalyticsManager.SportsCustomEventType.StartKoth:
                inline = true;
                category = "GameType";
                action = "Koth";
                SendAnalytic(category + ":" + action + ":" + analyticsParameters["kothID"]);
                break;
            case AnalyticsManager.SportsCustomEventType.FirstTimeFlow:
                inline = true;
                category = "FirstTimeFlow";
                SendAnalytic(category + ":" + analyticsParameters["Part"]);
                break;
            case AnalyticsManager.SportsCustomEventType.FirstTimeInStore:
                category = "General";
                action = "FirstTimeInStore";
                break;
            default:
                // Every enum member has a case, so this is reached only by an integer cast to the
                // enum that lies outside its members.
                throw new ArgumentOutOfRangeException();
        }

        bool hasValue = false;
        float value = 0;
        string param = string.Empty;

        // Generic builder: each key except value adds a :key:value segment in dictionary
        // enumeration order, and a value key is parsed and sent as the event value instead. E.g.
        // MissionResult with {Result: Won, value: 3} sends MatchResults:ChallengeResult:Result:Won
        // with value 3.
        if (!inline) {
            if (analyticsParameters != null && analyticsParameters.Count > 0){ 
                foreach (string key in analyticsParameters.Keys)
                {
                    if (key == "value")
                    {
                        hasValue = true;
                        // float.Parse uses the current culture and throws FormatException on text
                        // that is not a number.
                        value = float.Parse(analyticsParameters["value"]);
                    }
                    else
                    {
                        param += ":" + key + ":" + analyticsParameters[key];
                    }
                }
                
                // An empty action is left out so no empty segment sits between the category and
                // the parameters.
                if (action != string.Empty) {
                    if (hasValue) {
                        SendAnalytic(category + ":" + action + param, value);
                    }else{
                        SendAnalytic(category + ":" + action + param);
                    }
                }
                else {
                    if (hasValue) {
                        SendAnalytic(category + param, value);
                    }else{
                        SendAnalytic(category + param);
                    }
                }
            }else{
                SendAnalytic(category + ":" + action);
            }
        }
    }

    public void LogEventSeasonEnd ( string rank ) {
    }

    public void LogEventCoinsSpent ( string eventName , string param , int value ) {
        // The coin count becomes the event value; e.g. Upgrade, Skin and 50 give Ingame Currency
        // Used:Coins used:Upgrade:Skin with value 50.
        SendAnalytic("Ingame Currency Used:Coins used:" + eventName + ":" + param,value);
    }

    public void LogEventTicketsSpent ( string eventName , string param , int value ) {
        SendAnalytic("Ingame Currency Used:Tickets used:" + eventName + ":" + param, value);
    }

    /// <summary>
    /// Login needs a Popup key in analyticsParameters. RewardsGained and TicketsGained send value,
    /// which stays NaN unless the caller passes one.
    /// </summary>
    public void LogEventFacebook ( AnalyticsManager.SportsFacebookEvents type , Dictionary<string , string> analyticsParameters = null , float value = float.NaN ) {
            switch (type) {
            case AnalyticsManager.SportsFacebookEvents.Login:
                SendAnalytic("Facebook:Login:Popup:" + analyticsParameters["Popup"]);
                break;
            case AnalyticsManager.SportsFacebookEvents.Logout:
                SendAnalytic("Facebook:Logout");
                break;
            case AnalyticsManager.SportsFacebookEvents.RewardsGained:
                SendAnalytic("Facebook:Rewards", value);
                break;
            case AnalyticsManager.SportsFacebookEvents.TicketsGained:
                SendAnalytic("Facebook:Tickets Claimed", value);
                break;
        }
    } 

    public void LogEventOutgoing(string target, string url)
    {
        SendAnalytic(target + ":" + url);
    }

    public void LogEventNodeStateChanged(Serializer.TreeNodeDataObject.NodeStateEnum newNodeState, Serializer.TreeNodeDataObject.NodeStateEnum oldNodeState, Serializer.TreeNodeDataObject node, string category)
    {
        // Produces <category>:<node.Id>:<newState>, with the category built by AnalyticsManager
        // from the active tree.
        SendAnalytic(category + ":"  + node.Id + ":" + newNodeState.ToString());
    }

    public void LogMissionEvent(AnalyticsManager.MissionEvent missionEvent, int missionId, string category)
    {
        SendAnalytic(category + ":" + missionId + ":" + missionEvent.ToString());
    }

    public void LogFirstTimeFlow(int phase){
        SendAnalytic("FirstTimeFlow:State:" + phase.ToString());
    }

    public void LogEventEveryplay(AnalyticsManager.EveryplayAnalytics type, EveryplayMetadata metadata)
    {
        // A missionID above -1 marks a mission recording, and any other value reports the versus
        // level id; e.g. missionID 4 with StartedUploading gives
        // EveryplayAnalytics:StartedUploading:missions:4.
        if (metadata.missionID > -1)
        {
            SendAnalytic("EveryplayAnalytics:" + type.ToString() + ":missions:" + metadata.missionID);
        }
        else
        {
            SendAnalytic("EveryplayAnalytics:" + type.ToString() + ":versus:" + metadata.levelId);
        }
    }

    public void LogEventSkin(AnalyticsManager.SkinAnalytics type, SkinGroups skinGroup, string skinId)
    {
        // Four segments, which FirebaseWrapper sends as a type=group parameter plus Value=skinId.
        SendAnalytic("SkinAnalytics" + ":" + type.ToString() + ":" + skinGroup.ToString() + ":" + skinId);
    }

    public void LogEventPrizeMachine(AnalyticsManager.PrizeMachineAnalytics type, string data)
    {
        SendAnalytic("PrizeMachineAnalytics" + ":" + type.ToString() + ":" + data);
    }
}
