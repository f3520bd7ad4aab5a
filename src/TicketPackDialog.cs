using UnityEngine;

/// <summary>
/// Dialog for Ticket Packs purchased by the player.
/// </summary>
public class TicketPackDialog : Dialog<TicketPackDialog>
{
	/// <summary>
	/// Queues the dialog as laid out; no content is set here.
	/// </summary>
	public void Show()
	{
		DialogManager.Instance.QueueDialog(this);
	}
	
	#region methods
	
	/// <summary>
	/// Called on [close X] button click.
	/// </summary>
	public void OnClickClose()
	{
		// Closes through DialogManager instead of destroying the object directly.
		DialogManager.Instance.CloseDialog();
	}
	
	#endregion
}
