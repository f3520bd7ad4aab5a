using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Signs the player in to PlayFab with an id kept on the device and reads the title data the
/// game uses: the videos and the store's version.
/// </summary>
public class PlayfabManager
{
    private const string DeviceIdKey = "PlayfabDeviceId";
    private const string YoutubeContentKey = "youtubeContent";
    private const string StoreVersionKey = "storeVersion";

    /// <summary>
    /// Raised once the login has succeeded.
    /// </summary>
    public static event Action PlayfabInitialized;

    /// <summary>
    /// True once the login has succeeded.
    /// </summary>
    public bool Initialized { get; private set; }

    /// <summary>
    /// Video id to video title, from the title data.
    /// </summary>
    public Dictionary<string, string> youtubeContent = new Dictionary<string, string>();

    /// <summary>
    /// Logs in and then reads the title data; ends when both have answered. After a failed login
    /// it ends not initialized.
    /// </summary>
    public IEnumerator Init()
    {
        bool answered = false;

        PlayFabClientAPI.LoginWithCustomID(
            new LoginWithCustomIDRequest { CustomId = GetDeviceId(), CreateAccount = true },
            (LoginResult result) =>
            {
                Debug.Log("Playfab logged in: " + result.PlayFabId);
                Initialized = true;
                answered = true;
            },
            (PlayFabError error) =>
            {
                Debug.LogError("Playfab login failed: " + error.GenerateErrorReport());
                answered = true;
            });

        while (!answered)
        {
            yield return null;
        }

        if (!Initialized)
        {
            yield break;
        }

        if (PlayfabInitialized != null)
        {
            PlayfabInitialized();
        }

        answered = false;

        PlayFabClientAPI.GetTitleData(
            new GetTitleDataRequest { Keys = new List<string> { YoutubeContentKey, StoreVersionKey } },
            (GetTitleDataResult result) =>
            {
                string json;
                if (result.Data != null && result.Data.TryGetValue(YoutubeContentKey, out json))
                {
                    ReadYoutubeContent(json);
                }
                string storeVersion;
                if (result.Data != null && result.Data.TryGetValue(StoreVersionKey, out storeVersion))
                {
                    ReadStoreVersion(storeVersion);
                }
                answered = true;
            },
            (PlayFabError error) =>
            {
                Debug.LogError("Playfab title data failed: " + error.GenerateErrorReport());
                answered = true;
            });

        while (!answered)
        {
            yield return null;
        }
    }

    /// <summary>
    /// The id made for this device on first start and kept since.
    /// </summary>
    private string GetDeviceId()
    {
        if (!PlayerPrefs.HasKey(DeviceIdKey))
        {
            PlayerPrefs.SetString(DeviceIdKey, Guid.NewGuid().ToString("N"));
            PlayerPrefs.Save();
        }

        return PlayerPrefs.GetString(DeviceIdKey);
    }

    /// <summary>
    /// The store info says an update is available when the store's version is newer than this
    /// build's.
    /// </summary>
    private void ReadStoreVersion(string storeVersion)
    {
        Version store;
        Version installed;
        if (Version.TryParse(storeVersion, out store) && Version.TryParse(CurrentBundleVersion.version, out installed) && store > installed)
        {
            GameManager.Instance.daStoreInfo.updateAvailable = true;
            GameManager.Instance.daStoreInfo.currentStoreVersion = storeVersion;
        }
    }

    /// <summary>
    /// Reads a JSON object of video id to title.
    /// </summary>
    private void ReadYoutubeContent(string json)
    {
        JSONNode videos = JSON.Parse(json);
        if (videos == null)
        {
            Debug.LogError("Playfab youtubeContent is not JSON: " + json);
            return;
        }
        youtubeContent = new Dictionary<string, string>();
        foreach (string id in videos.Keys)
        {
            youtubeContent[id] = videos[id];
        }
    }
}
