using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A label that shows the player's coins.
/// </summary>
[RequireComponent(typeof(Text))]
public class CoinCountUpdater : MonoBehaviour
{
    /// <summary>
    /// Coins were added from that position: every live label shows the new count at once.
    /// </summary>
    public static void CoinsAddedFrom(Vector3 position)
    {
        foreach (CoinCountUpdater updater in FindObjectsOfType<CoinCountUpdater>())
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
            GetComponent<Text>().text = gman.PlayerData.coins.ToString();
        }
    }
}
