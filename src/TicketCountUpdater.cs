using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A label that shows the player's tickets.
/// </summary>
[RequireComponent(typeof(Text))]
public class TicketCountUpdater : MonoBehaviour
{
    /// <summary>
    /// Tickets were added from that position: every live label shows the new count at once.
    /// </summary>
    public static void TicketsAddedFrom(Vector3 position)
    {
        foreach (TicketCountUpdater updater in FindObjectsOfType<TicketCountUpdater>())
        {
            updater.Update();
        }
    }

    /// <summary>
    /// Follows every change of the count, also those nobody announces (spending, prizes, rewards).
    /// </summary>
    private void Update()
    {
        GameManager gman = GameManager.Instance;
        if (gman != null && gman.PlayerData != null)
        {
            GetComponent<Text>().text = gman.PlayerData.tickets.ToString();
        }
    }
}
