using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Notification dialog.
/// </summary>
public class NotificationDialog : Dialog<NotificationDialog>
{
	#region var
    public delegate void OnClickYes();
    public delegate void OnClickNo();
	

	private OnClickYes DoOnClickYes;
	private OnClickNo DoOnClickNo;

	#endregion
	
	#region methods

	/// <summary>
	/// Prepare and queue this dialog.
	/// </summary>
    public void Show(string message, OnClickYes onYes, OnClickNo onNo)
	{
		// Writes to the first Text found in the children, so the message label must come before
		// any other Text.
		GetComponentInChildren<Text>().text = message;
		
		// subscribe to buttons
		SubscribeToButtons(true);

        DoOnClickYes = onYes;
        DoOnClickNo = onNo;

		DialogManager.Instance.QueueDialog(this);
	}
	
	/// <summary>
	/// Subscribe / Unsubscribe to button events. Allows for re-use of this Notification dialog.
	/// </summary>
	/// <param name="subscribe">If set to <c>true</c> subscribe, otherwise unsubscribe.</param>
	private void SubscribeToButtons(bool subscribe)
	{
		// Each handler is removed before it is added, which keeps exactly one handler per button
		// even when Show is called again on the same instance.
		BooleanDialogButton[] buttons = GetComponentsInChildren<BooleanDialogButton>();
		for(int i = 0; i < buttons.Length; i++)
		{
			// remove existing subscription
			buttons[i].OnBooleanDialogButtonOnClick -= new BooleanDialogButton.DoOnBooleanDialogButtonOnClick(OnBooleanButtonOnClick);
			
			// subscribe if requested
			if(subscribe)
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
		if(buttonValue)
		{	// yes
            if(DoOnClickYes != null)
            {
                DoOnClickYes();
            }
		}
        else
        {	// no
            if(DoOnClickNo != null)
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
