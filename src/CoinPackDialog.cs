using UnityEngine;

/// <summary>
/// Dialog for Coin Packs purchased by the player.
/// </summary>
public class CoinPackDialog : Dialog<CoinPackDialog>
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
		DialogManager.Instance.CloseDialog();
	}

	#endregion
}
