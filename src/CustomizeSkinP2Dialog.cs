using UnityEngine;

/// <summary>
/// Customize skin dialog.
/// </summary>
public class CustomizeSkinP2Dialog : Dialog<CustomizeSkinP2Dialog>
{
	#region methods

	/// <summary>
	/// Show the dialog and specify the character to customize.
	/// </summary>
	/// <param name="character">Character to customize.</param>
	public void Show(CarID character)
	{
		// Queues the dialog as laid out; no content is set here.
		DialogManager.Instance.QueueDialog(this);
	}
	#endregion
}
