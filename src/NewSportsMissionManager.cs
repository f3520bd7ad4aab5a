using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the mission templates of the progression trees and prepares the match of the mission
/// about to be played.
/// </summary>
public class NewSportsMissionManager : SingletonBase<NewSportsMissionManager>
{
    [SerializeField]
    private List<SportsMissionTemplate> _missions = new List<SportsMissionTemplate>();

    /// <summary>
    /// The template with this id, or null (logged) when there is none.
    /// </summary>
    public SportsMissionTemplate GetMission(int missionId)
    {
        SportsMissionTemplate mission = _missions.Find(m => m.MissionId == missionId);
        if (mission == null)
        {
            Debug.LogError("No mission template with id " + missionId);
        }
        return mission;
    }

    /// <summary>
    /// Makes the mission current and writes its settings into the match settings: player 1 drives,
    /// player 2 is the computer, and each setting fixes its part of the match.
    /// </summary>
    public SportsMissionTemplate LoadMission(int missionId)
    {
        SportsMissionTemplate mission = GetMission(missionId);
        if (mission == null)
        {
            return null;
        }

        MatchSettings match = GameManager.Instance.matchSettings;
        match.p1AIOn = false;
        match.p2AIOn = true;
        foreach (SportsMissionSetting setting in mission.MissionSettings)
        {
            switch (setting.GetMissionSettingType)
            {
                case SportsMissionSettingType.CarsForP1:
                    match.p1Car = setting.PickValue(match.p1Car);
                    break;
                case SportsMissionSettingType.CarsForP2:
                    match.p2Car = setting.PickValue(match.p2Car);
                    break;
                case SportsMissionSettingType.Level:
                    match.level = setting.PickValue(match.level);
                    break;
                case SportsMissionSettingType.Timer:
                    match.timer = setting.Values.Length > 0 ? setting.Values[0] : match.timer;
                    break;
            }
        }
        return mission;
    }
}
