using UnityEngine;

/// <summary>
/// The in-game UI: the tutorial overlay and the pause panel.
/// </summary>
public class GameUI : MonoBehaviour
{
    [SerializeField]
    private GameObject _tutorial;

    [SerializeField]
    private GameObject _pausePanel;

    /// <summary>
    /// Shows the tutorial when it is hidden, hides it when shown.
    /// </summary>
    public void OnTutorialButtonClick()
    {
        _tutorial.SetActive(!_tutorial.activeSelf);
    }

    /// <summary>
    /// Stops game time and shows the pause panel.
    /// </summary>
    public void OnClickPause()
    {
        Time.timeScale = 0f;
        _pausePanel.SetActive(true);
    }

    /// <summary>
    /// Hides the pause panel and lets game time run again.
    /// </summary>
    public void OnClickResume()
    {
        _pausePanel.SetActive(false);
        Time.timeScale = 1f;
    }
}
