using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ok dialog.
/// </summary>
public class OkDialog : Dialog<OkDialog>
{
	#region methods

	/// <summary>
	/// Prepare and queue this dialog.
	/// </summary>
	public void Show(string message)
	{
		// The message goes into the first Text found in the children.
		GetComponentInChildren<Text>().text = message;
		DialogManager.Instance.QueueDialog(this);
	}	
	#endregion
}
