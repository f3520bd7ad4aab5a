using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The video button of the mission popup. A mission's video is the entry of the title data's
/// YouTube list (video id to title) whose title is the mission's title; the button shows only when
/// there is one and opens it.
/// </summary>
public class MissionVideoQuery : MonoBehaviour
{
    [SerializeField]
    private Button _videoButton;

    /// <summary>
    /// The title a mission's video carries; {0} is the mission id.
    /// </summary>
    [SerializeField]
    private string _titleFormat = "Mission {0}";

    private string _videoId;

    /// <summary>
    /// Shows the video button if that mission has a video.
    /// </summary>
    public void SetId(int missionId)
    {
        _videoId = FindVideo(missionId);
        _videoButton.onClick.RemoveListener(OnClickVideo);
        if (_videoId != null)
        {
            _videoButton.onClick.AddListener(OnClickVideo);
        }
        _videoButton.gameObject.SetActive(_videoId != null);
    }

    string FindVideo(int missionId)
    {
        PlayfabManager playfab = GameManager.Instance.PlayfabManager;
        if (missionId < 0 || playfab == null || playfab.youtubeContent == null)
        {
            return null;
        }
        string title = string.Format(_titleFormat, missionId);
        foreach (KeyValuePair<string, string> video in playfab.youtubeContent)
        {
            if (video.Value == title)
            {
                return video.Key;
            }
        }
        return null;
    }

    void OnClickVideo()
    {
        Application.OpenURL("https://www.youtube.com/watch?v=" + _videoId);
    }
}
