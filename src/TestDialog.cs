using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Test dialog.
/// </summary>
public class TestDialog : Dialog<TestDialog>
{
	#region methods

	/// <summary>
	/// Replaces both animations. This must happen before the show routine runs for the in animation
	/// to apply.
	/// </summary>
	public void SetAnimations(AnimationScriptable inAnim, AnimationScriptable outAnim)
	{
		_inAnimation = inAnim;
		_outAnimation = outAnim;
	}
	
	/// <summary>
	/// Prepare and queue this dialog.
	/// </summary>
	public void Show(string message)
	{
		GetComponentInChildren<Text>().text = message;
		DialogManager.Instance.QueueDialog(this);
	}
	#endregion
}
