using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily tickets button: shows the player's unclaimed tickets and claims them when tapped
/// (the scene wires the button's onClick to OnClickClaim).
/// </summary>
public class DailyTicketScript : MonoBehaviour
{
    [SerializeField]
    private GameObject unclaimedBadge;

    [SerializeField]
    private Text unclaimedLabel;

    private bool _spawning;
    private int _shownAmount = -1;

    /// <summary>
    /// Starts showing the unclaimed tickets, and keeps the badge in step with them.
    /// </summary>
    public void StartTicketSpawning()
    {
        _spawning = true;
        Refresh();
    }

    private void Update()
    {
        if (_spawning && _shownAmount != SingletonBase<GameManager>.Instance.PlayerData.UnclaimedTickets)
        {
            Refresh();
        }
    }

    /// <summary>
    /// Adds the unclaimed tickets to the player's tickets and saves.
    /// </summary>
    public void OnClickClaim()
    {
        Serializer.PlayerDataObject data = SingletonBase<GameManager>.Instance.PlayerData;
        if (data.UnclaimedTickets <= 0)
        {
            return;
        }
        Debug.Log("Claimed " + data.UnclaimedTickets + " tickets");
        data.tickets += data.UnclaimedTickets;
        data.UnclaimedTickets = 0;
        SingletonBase<GameManager>.Instance.SaveGame();
        Refresh();
    }

    private void Refresh()
    {
        _shownAmount = SingletonBase<GameManager>.Instance.PlayerData.UnclaimedTickets;
        if (unclaimedBadge != null)
        {
            unclaimedBadge.SetActive(_shownAmount > 0);
        }
        if (unclaimedLabel != null)
        {
            unclaimedLabel.text = _shownAmount.ToString();
        }
    }
}
