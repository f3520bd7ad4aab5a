using System.Collections.Generic;

/// <summary>
/// One analytics service as AnalyticsManager sees it: each call is one event to send.
/// </summary>
public interface IAnalyticsWrapper
{
    /// <summary>
    /// An event with no value.
    /// </summary>
    void LogEvent(string name);
    /// <summary>
    /// An event with named parameters, one row each: the name, then its values.
    /// </summary>
    void LogEvent(string name, string[,] parameters);
    /// <summary>
    /// An event with one named value.
    /// </summary>
    void LogEvent(string name, string paramName, double param);
    /// <summary>
    /// An event with one named value.
    /// </summary>
    void LogEvent(string name, string paramName, float param);
    /// <summary>
    /// An event with one named value.
    /// </summary>
    void LogEvent(string name, string paramName, long param);
    /// <summary>
    /// An event with one named value.
    /// </summary>
    void LogEvent(string name, string paramName, int param);
    /// <summary>
    /// A menu was entered.
    /// </summary>
    void LogEventMenuEntered(string menu);
    /// <summary>
    /// A menu was left.
    /// </summary>
    void LogEventMenuExited(string menu);
    /// <summary>
    /// A season ended at that rank.
    /// </summary>
    void LogEventSeasonEnd(string rank);
    /// <summary>
    /// One of the game's own events.
    /// </summary>
    void LogEventCustom(AnalyticsManager.SportsCustomEventType type, Dictionary<string, string> analyticsParameters);
    /// <summary>
    /// Coins were spent.
    /// </summary>
    void LogEventCoinsSpent(string eventName, string param, int value);
    /// <summary>
    /// Tickets were spent.
    /// </summary>
    void LogEventTicketsSpent(string eventName, string param, int value);
    /// <summary>
    /// A Facebook app event.
    /// </summary>
    void LogEventFacebook(AnalyticsManager.SportsFacebookEvents type, Dictionary<string, string> analyticsParameters, float value);
    /// <summary>
    /// The player left the game for a link.
    /// </summary>
    void LogEventOutgoing(string target, string url);
    /// <summary>
    /// A mission tree node changed state.
    /// </summary>
    void LogEventNodeStateChanged(Serializer.TreeNodeDataObject.NodeStateEnum newNodeState, Serializer.TreeNodeDataObject.NodeStateEnum oldNodeState, Serializer.TreeNodeDataObject node, string category);
    /// <summary>
    /// Something happened in a mission.
    /// </summary>
    void LogMissionEvent(AnalyticsManager.MissionEvent missionEvent, int missionId, string category);
    /// <summary>
    /// The first-time flow reached that phase.
    /// </summary>
    void LogFirstTimeFlow(int phase);
    /// <summary>
    /// A video recording event.
    /// </summary>
    void LogEventEveryplay(AnalyticsManager.EveryplayAnalytics type, EveryplayMetadata metadata);
    /// <summary>
    /// A skin event.
    /// </summary>
    void LogEventSkin(AnalyticsManager.SkinAnalytics type, SkinGroups skinGroup, string skinId);
    /// <summary>
    /// A prize machine event.
    /// </summary>
    void LogEventPrizeMachine(AnalyticsManager.PrizeMachineAnalytics type, string data);
}
