using System;
using UnityEngine;

/// <summary>
/// One bobblehead message: its texts (localization keys with optional format arguments), an
/// optional image, and what its button does.
/// </summary>
[Serializable]
public class BobbleheadMessage
{
    /// <summary>
    /// Rotation messages: key of the shown count. First-time-flow messages: the game phase.
    /// </summary>
    public int Id;

    /// <summary>
    /// How often the message is shown at most; 0 or less means no limit.
    /// </summary>
    public int ShowNTimes;

    public NewBobbleheadManager.BobbleheadMessageType MessageType;

    public BobbleheadParameterType ParameterType;

    /// <summary>
    /// The url for ParameterType url; "button" on a first-time-flow step that has a button.
    /// </summary>
    public string ParameterData1;

    /// <summary>
    /// The url for ParameterType urlPlatformSpecific; "tickets" or "end" on a first-time-flow step.
    /// </summary>
    public string ParameterData2;

    public string Title;
    public string[] TitleReplacements;
    public string Description;
    public string[] DescriptionReplacements;
    public Sprite Image;
}
