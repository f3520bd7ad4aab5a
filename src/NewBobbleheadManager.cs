/*
 * Picks which in-game message to show next and carries out its button action. GetBobbleMessage
 * walks the Messages list round-robin from the index saved in player data. It skips entries whose
 * show limit is reached and cross-promo entries, and writes the new position back to player data.
 * A budget of three shows applies, after which each show needs a five-minute gap since the last
 * shown message. GetFTFBobbleMessage looks up first-time-flow messages by id. UpdateShownMessage
 * and TimesShown share a per-id counter dictionary in player data, and either one creates it when
 * it is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

public class NewBobbleheadManager : SingletonBase<NewBobbleheadManager>
{
  public enum BobbleheadMessageType
  {
    TitleDescriptionWith1Button,
    TitleDescriptionAndImageWith1Button,
    Unique,
    FirstTimeFlow
  }
  
  [SerializeField] 
  private List<BobbleheadMessage> Messages;

  [SerializeField] 
  private List<BobbleheadMessage> FirstTimeFlowMessages;

  private bool readyToShow;
  /// <summary>
  /// Position in Messages of the last pick; replaced by the saved player index in MakeReadyToShow.
  /// </summary>
  private int messageIndx = -1;
  private DateTime lastShownMessage;
  /// <summary>
  /// Shows left before a five-minute gap is required; starts at 3 and drops on every
  /// GetBobbleMessage call that passes the gate, even one that finds nothing.
  /// </summary>
  private int messagesToShow = 3;

  /// <summary>
  /// Resolved from native code linked into the app build ("__Internal").
  /// </summary>
  [DllImport("__Internal")]
  public static extern bool CanOpenFbURL();

  /// <summary>
  /// Clears readyToShow so the next request reloads the saved index from player data.
  /// </summary>
  public IEnumerator Init()
  {
    Debug.Log("Bobblehead Manager Init");
    readyToShow = false;
    yield return null;
  }

  protected override void OnAwake()
  {
    base.OnAwake();
  }

  private void MakeReadyToShow()
  {
    readyToShow = true;
    messageIndx = GameManager.instance.PlayerData.CurrentBobbleheadIndex;
    // MinValue makes the first five-minute check pass.
    lastShownMessage = DateTime.MinValue;
  }
    
  public BobbleheadMessage GetBobbleMessage()
  {
    if (!readyToShow)
    {
      MakeReadyToShow();
    }

    // Example: after three calls the budget is 0. A call within five minutes of the last shown
    // message returns null. A later call raises it to 1 and the decrement below brings it back to
    // 0, so each further show needs its own gap.
    if (messagesToShow <= 0)
    {
      if ((GameManager.instance.GetServerOrDeviceTime() - lastShownMessage).TotalMinutes > 5)
      {
        messagesToShow++;
      }
      else
      {
        return null;
      }
    }
        
    messagesToShow--;

    bool foundMessage = false;
    int lastSavedIndx = messageIndx;
    BobbleheadMessage msg = null;

    // The search starts one past the last pick and wraps; with 4 messages and saved index 3 it
    // starts at 0.
    messageIndx++;
    if (messageIndx >= Messages.Count)
    {
      messageIndx = 0;
    }
    // A saved index outside the list (-1, or a list that has shrunk) is never reached again, so
    // the search gives up when it is back where it started.
    if (lastSavedIndx < 0 || lastSavedIndx >= Messages.Count)
    {
      lastSavedIndx = messageIndx;
    }
    // Stops at the first showable message or on wrapping back to lastSavedIndx. With 4 messages
    // and saved index 1, indices 2, 3 and 0 are tried and the last pick is not retried; with a
    // reset start, every index is tried once.
    while(!foundMessage)
    {
      msg = Messages[messageIndx];
      if (CanShowMessage(msg))
      {
        foundMessage = true;
      }
      else
      {
        messageIndx++;
        if (messageIndx >= Messages.Count)
        {
          messageIndx = 0;
        }
        if (lastSavedIndx == messageIndx)
        {
          foundMessage = true;
          msg = null;
        }
      }
    }

    // Saved even when nothing was found, so the next search starts after the same point.
    GameManager.instance.PlayerData.CurrentBobbleheadIndex = messageIndx;

    if (msg != null)
    {
      lastShownMessage = GameManager.instance.GetServerOrDeviceTime();
    }
    
    return msg;
  }
  
  public BobbleheadMessage GetFTFBobbleMessage(int gamePhase)
  {
    if (!readyToShow)
    {
      MakeReadyToShow();
    }
    BobbleheadMessage msg = null;
    foreach (var ftfMsg in FirstTimeFlowMessages)
    {
      if (ftfMsg.Id == gamePhase)
      {
        msg = ftfMsg;
        break;
      }
    }

    return msg;
  }

  /// <summary>
  /// A ShowNTimes of 0 or less means no limit; with ShowNTimes 2 the message is skipped once
  /// TimesShown reaches 2. Cross-promo entries are never picked by the rotation.
  /// </summary>
  private bool CanShowMessage(BobbleheadMessage msg)
  {
    if (msg.ShowNTimes > 0)
    {
      if (msg.ShowNTimes <= TimesShown(msg.Id))
      {
        return false;
      } 
    }

    if (msg.ParameterType == BobbleheadParameterType.ARCrosspromo)
    {
      return false;
    }
    if (msg.ParameterType == BobbleheadParameterType.DACrosspromo)
    {
      return false;
    }
    
    return true;
  }
  
  public void UpdateShownMessage(int id)
  {
    if (GameManager.instance.PlayerData.ShownBobbleheadMessages == null)
    {
      GameManager.instance.PlayerData.ShownBobbleheadMessages = new SerializableDictionary<int, int>();
    }
    if (!GameManager.Instance.PlayerData.ShownBobbleheadMessages.ContainsKey(id))
    {
      GameManager.Instance.PlayerData.ShownBobbleheadMessages.Add(id, 1);
    }
    else
    {
      GameManager.Instance.PlayerData.ShownBobbleheadMessages[id] = GameManager.Instance.PlayerData.ShownBobbleheadMessages[id] + 1;
    }
  }

  /// <summary>
  /// Reading an unknown id also records it with a count of 0.
  /// </summary>
  public int TimesShown(int id)
  {
    if (GameManager.instance.PlayerData.ShownBobbleheadMessages == null)
    {
      GameManager.instance.PlayerData.ShownBobbleheadMessages = new SerializableDictionary<int, int>();
    }
    if (!GameManager.Instance.PlayerData.ShownBobbleheadMessages.ContainsKey(id))
    {
      GameManager.Instance.PlayerData.ShownBobbleheadMessages.Add(id, 0);
      return 0;
    }
    return GameManager.Instance.PlayerData.ShownBobbleheadMessages[id];
  }

  /// <summary>
  /// Runs the action for a message's ParameterType: url opens ParameterData1, urlPlatformSpecific
  /// opens ParameterData2, and a value outside the listed cases throws.
  /// </summary>
  public void DoButtonStuff(BobbleheadMessage msg)
  {
    switch (msg.ParameterType)
    {
      case BobbleheadParameterType.none:
        break;
      case BobbleheadParameterType.url:
        Application.OpenURL(msg.ParameterData1);
        break;
      case BobbleheadParameterType.urlPlatformSpecific:
        Application.OpenURL(msg.ParameterData2);
        break;
      case BobbleheadParameterType.DACrosspromo:
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.sportsgame");
        break;
      case BobbleheadParameterType.ARCrosspromo:
        // Looks up the "AR" entry in CrossPromoLinks.
        Application.OpenURL(GameManager.Instance.CrossPromoLinks["AR"]);
        break;
      case BobbleheadParameterType.Facebook:
        OnClickFacebook();
        break;
      case BobbleheadParameterType.WhatsNew:
        OnClickWhatsNew();
        break;
      default:
        throw new ArgumentOutOfRangeException();
    }
  }

  /// <summary>
  /// Uses as the video id the key of the first content entry whose value equals the fixed title. If
  /// none matches, the last key visited is used, and with no entries the id stays empty.
  /// </summary>
  private void OnClickWhatsNew()
  {
    string id = string.Empty;
    foreach (var youtubeContent in GameManager.Instance.PlayfabManager.youtubeContent)
    {
      id = youtubeContent.Key;
      if (youtubeContent.Value.Equals("Drive Ahead! Sports"))
      {
        break;
      }
    }
    Application.OpenURL("https://www.youtube.com/watch?v=" + id);
  }

  private void OnClickFacebook()
  {
    Debug.Log("Facebook selected");
    // Opens through the Facebook app's own link scheme when its Android package is installed,
    // otherwise opens the web page.
    if(AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana"))
    {
      Application.OpenURL("fb://facewebmodal/f?href=https://www.facebook.com/ExampleGamePage/");
    }
    else
    {
      Application.OpenURL("https://www.facebook.com/page/000000000000000/");
    }
  }
}
