using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// SPECIAL OFFER dialog.
/// </summary>
public class SpecialOfferDialog : Dialog<SpecialOfferDialog>
{
    #region var
    public delegate void OnClickYes();
    public delegate void OnClickNo();

    [SerializeField] GameObject SpecialOfferArea;
    [SerializeField] Text PriceText;
    private SpecialOfferDialog.OnClickYes DoOnClickYes;
    private SpecialOfferDialog.OnClickNo DoOnClickNo;

    private SKUEnum _sku;

    #endregion

    #region methods

    /// <summary>
    /// Prepare and queue this dialog.
    /// </summary>
    public void Show(GameObject specialOfferObject, SKUEnum sku, OnClickYes onYes, OnClickNo onNo, string price)
    {
        // Reparented without keeping its world position. Zero offsets then make its rect match its
        // anchors inside SpecialOfferArea.
        specialOfferObject.transform.SetParent(SpecialOfferArea.transform, false);
        specialOfferObject.transform.transform.position = new Vector3(0f, 0f, 0f);
        specialOfferObject.GetComponent<RectTransform>().offsetMax = new Vector2(0,0);
        specialOfferObject.GetComponent<RectTransform>().offsetMin = new Vector2(0,0);
        
        // subscribe to buttons
        SubscribeToButtons(true);

        // Callbacks are stored on the instance and replaced by each Show.
        DoOnClickYes = onYes;
        DoOnClickNo = onNo;
        _sku = sku;
        PriceText.text = price;

        DialogManager.Instance.QueueDialog(this);
    }

    /// <summary>
    /// Subscribe / Unsubscribe to button events. Allows for re-use of this Notification dialog.
    /// </summary>
    /// <param name="subscribe">If set to <c>true</c> subscribe, otherwise unsubscribe.</param>
    private void SubscribeToButtons(bool subscribe)
    {
        // Each handler is removed before it is added, which keeps exactly one handler per button
        // even when Show is called again.
        BooleanDialogButton[] buttons = GetComponentsInChildren<BooleanDialogButton>();
        for (int i = 0; i < buttons.Length; i++)
        {
            // remove existing subscription
            buttons[i].OnBooleanDialogButtonOnClick -= new BooleanDialogButton.DoOnBooleanDialogButtonOnClick(OnBooleanButtonOnClick);

            // subscribe if requested
            if (subscribe)
            {
                buttons[i].OnBooleanDialogButtonOnClick += new BooleanDialogButton.DoOnBooleanDialogButtonOnClick(OnBooleanButtonOnClick);
            }
        }
    }

    /// <summary>
    /// Called when a Boolean button is clicked on.
    /// </summary>
    /// <param name="buttonValue">If set to <c>true</c> button value.</param>
    protected void OnBooleanButtonOnClick(bool buttonValue)
    {
        // Both callbacks are optional; either way the dialog closes afterwards.
        if (buttonValue)
        {	// yes
            if (DoOnClickYes != null)
            {
                DoOnClickYes();
            }
        }
        else
        {	// no
            if (DoOnClickNo != null)
            {
                DoOnClickNo();
            }
        }
        // The close is requested only after the callback has returned.
        DialogManager.Instance.CloseDialog();
    }

    protected override void DestroyDialog()
    {
        // Unsubscribes before destruction so no button keeps a handler pointing at this dialog.
        SubscribeToButtons(false);

        base.DestroyDialog();
    }
    #endregion
}
