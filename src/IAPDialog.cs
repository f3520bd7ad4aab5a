using UnityEngine;

/// <summary>
/// Dialog to show IAP.
/// </summary>
public class IAPDialog : Dialog<IAPDialog>
{
	#region methods

	/// <summary>
	/// Prepare and queue this dialog.
	/// </summary>
	public void Show()
	{
		// Queues the dialog as laid out; no content is set here.
		DialogManager.Instance.QueueDialog(this);
	}
	
	#endregion
}
