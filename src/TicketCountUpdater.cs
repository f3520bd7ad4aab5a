using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A label that shows the player's tickets. Every live one refreshes when tickets are added.
/// </summary>
[RequireComponent(typeof(Text))]
public class TicketCountUpdater : MonoBehaviour
{
    private static readonly List<TicketCountUpdater> _live = new List<TicketCountUpdater>();

    private void OnEnable()
    {
        _live.Add(this);
        Refresh();
    }

    private void OnDisable()
    {
        _live.Remove(this);
    }

    /// <summary>
    /// Follows changes that nobody announces (spending, prizes, rewards).
    /// </summary>
    private void Update()
    {
        Refresh();
    }

    /// <summary>
    /// Tickets were added from that position: every live label shows the new count.
    /// </summary>
    public static void TicketsAddedFrom(Vector3 position)
    {
        foreach (TicketCountUpdater updater in _live.ToArray())
        {
            if (updater != null)
            {
                updater.Refresh();
            }
        }
    }

    private void Refresh()
    {
        GameManager gman = GameManager.Instance;
        if (gman != null && gman.PlayerData != null)
        {
            GetComponent<Text>().text = gman.PlayerData.tickets.ToString();
        }
    }
}
