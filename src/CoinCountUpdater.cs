using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A label that shows the player's coins. Every live one refreshes when coins are added.
/// </summary>
[RequireComponent(typeof(Text))]
public class CoinCountUpdater : MonoBehaviour
{
    private static readonly List<CoinCountUpdater> _live = new List<CoinCountUpdater>();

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
    /// Coins were added from that position: every live label shows the new count.
    /// </summary>
    public static void CoinsAddedFrom(Vector3 position)
    {
        foreach (CoinCountUpdater updater in _live.ToArray())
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
            GetComponent<Text>().text = gman.PlayerData.coins.ToString();
        }
    }
}
