using UnityEngine;

/// <summary>
/// Dialog to show when Maximum Ticket Amount Reached.
/// </summary>
public class MaximumTicketsPurchasedDialog : Dialog<MaximumTicketsPurchasedDialog>
{
	#region methods

	/// <summary>
	/// Shows the ticket amount.
	/// </summary>
	/// <param name="TicketAmount">Ticket amount.</param>
	public void Show(int TicketAmount)
	{
		// Queues the dialog as laid out; no text is set here.
		DialogManager.Instance.QueueDialog(this);
	}
    #endregion
}
