/*
 * Pairs a scene object with the message type it displays, for inspector setup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class BobbleheadMessageUI
{
    public GameObject MessageObject;
    public NewBobbleheadManager.BobbleheadMessageType MessageType;
}
