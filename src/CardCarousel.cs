using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The row of sports cards on the main menu: its CardCarouselItem children in sibling order.
/// It shrinks while the bobblehead talks.
/// </summary>
public class CardCarousel : MonoBehaviour
{
    [SerializeField]
    private float _minimizedScale = 0.8f;

    /// <summary>
    /// Moves the card of that sport before the other cards.
    /// </summary>
    public void SetCardAsFirst(Utils.SportsType sport)
    {
        List<CardCarouselItem> cards = GetCards();
        CardCarouselItem card = cards.Find(c => c.SType == sport);
        if (card != null)
        {
            card.transform.SetSiblingIndex(cards[0].transform.GetSiblingIndex());
        }
    }

    /// <summary>
    /// Scrolls the carousel back to its first card.
    /// </summary>
    public void SetStart()
    {
        ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
        if (scrollRect != null)
        {
            scrollRect.horizontalNormalizedPosition = 0f;
        }
    }

    /// <summary>
    /// Shrinks the carousel.
    /// </summary>
    public void Minimize()
    {
        transform.localScale = Vector3.one * _minimizedScale;
    }

    /// <summary>
    /// Brings the carousel back to full size.
    /// </summary>
    public void Maximize()
    {
        transform.localScale = Vector3.one;
    }

    private List<CardCarouselItem> GetCards()
    {
        List<CardCarouselItem> cards = new List<CardCarouselItem>();
        for (int i = 0; i < transform.childCount; i++)
        {
            CardCarouselItem card = transform.GetChild(i).GetComponent<CardCarouselItem>();
            if (card != null)
            {
                cards.Add(card);
            }
        }
        return cards;
    }
}
