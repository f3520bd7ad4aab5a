using System;
using System.Collections.Generic;

/// <summary>
/// A mission of the progression tree: its texts (localisation keys) and the settings of its match.
/// </summary>
[Serializable]
public class SportsMissionTemplate
{
    /// <summary>
    /// The id the tree's nodes refer to as their DataId.
    /// </summary>
    public int MissionId;
    public string MissionName;
    public string MissionDescrption;
    public List<SportsMissionSetting> MissionSettings = new List<SportsMissionSetting>();
}
