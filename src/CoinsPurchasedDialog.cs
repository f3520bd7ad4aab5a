/*
 * Shows a "+N" coin reward with a sprite picked by amount, then queues itself with DialogManager.
 * Its show routine hides every AnimatedDialogItemElement child, plays the dialog's In animation,
 * then reveals the children one at a time, waiting on each one's animation. OnClickedClose only
 * runs the callback passed to Show and does not close the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinsPurchasedDialog : Dialog<CoinsPurchasedDialog>
{
    [SerializeField]
    protected Text coinText;

    [SerializeField]
    protected Image coinImage;

    [SerializeField]
    private List<Sprite> coinAmountSprites;

    [SerializeField]
    private List<int> spriteCoinAmount;

    public delegate void ClickCloseDelegate();

    private ClickCloseDelegate OnClickClose;

    public void Show(int coinAmount)
    {
        coinText.text = "+" + coinAmount;

        Sprite usedSprite = GetSpriteForCoins(coinAmount);
        // Null when the sprite lists are missing, empty or of different lengths; the image then
        // keeps its current sprite.
        if (usedSprite != null)
        {
            coinImage.sprite = usedSprite;
        }

        DialogManager.Instance.QueueDialog(this);
    }

    public void Show(int coinAmount, ClickCloseDelegate doAfterClick)
    {
        OnClickClose = doAfterClick;

        Show(coinAmount);
    }

    public override IEnumerator GetShowRoutine()
    {
        AnimatedDialogItemElement[] animatedDialogItems = GetComponentsInChildren<AnimatedDialogItemElement>();
        for (int i = 0; i < animatedDialogItems.Length; i++)
        {
            // Hidden before the dialog activates so the items stay invisible until their staggered
            // reveal below.
            animatedDialogItems[i].gameObject.SetActive(false);
        }

        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }

        if (_inAnimation != null)
        {
            yield return StartCoroutine(_inAnimation.AnimationRoutine(GetComponentInChildren<DialogElement>().transform));
        }

        for (int i = 0; i < animatedDialogItems.Length; i++)
        {
            animatedDialogItems[i].gameObject.SetActive(true);
            yield return StartCoroutine(animatedDialogItems[i].GetShowRoutine());
        }

        yield return null;
    }

    public Sprite GetSpriteForCoins(int coinAmount)
    {
        if (spriteCoinAmount != null && coinAmountSprites != null && spriteCoinAmount.Count == coinAmountSprites.Count && coinAmountSprites.Count > 0)
        {
            Sprite defaultSprite = coinAmountSprites[coinAmountSprites.Count - 1];
            for(int i = 0; i < spriteCoinAmount.Count; i++)
            {
                // First match wins, so with ascending thresholds [100, 500, 1000] an amount of 250
                // picks index 1 and 2000 falls through to the last sprite.
                if(coinAmount <= spriteCoinAmount[i])
                {
                    return coinAmountSprites[i];
                }
            }
            return defaultSprite;
        }
        return null;
    }

    public void OnClickedClose()
    {
        if(OnClickClose != null)
        {
            OnClickClose();
        }
    }
}
