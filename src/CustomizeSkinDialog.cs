using System;
using UnityEngine;

/// <summary>
/// Customize skin dialog.
/// </summary>
public class CustomizeSkinDialog : Dialog<CustomizeSkinDialog>
{
	private Action _onCloseCallback;
	#region methods

	/// <summary>
	/// Show the dialog and specify thecharacter to customize.
	/// </summary>
	/// <param name="character">Character to customize.</param>
	public void Show(CarID character, bool isPlayer1, Action OnCloseCallback = null)
	{
		// Stored before queuing. It runs once from DestroyDialog, after the skin controller is
		// released.
		_onCloseCallback = OnCloseCallback;
		var skin = GetComponentInChildren<CustomSkinMenuController>();
		skin.Initialize(character, isPlayer1);
		DialogManager.Instance.QueueDialog(this);
	}

	/// <summary>
	/// The controller is released before the callback runs, and both happen before the GameObject
	/// is destroyed.
	/// </summary>
	protected override void DestroyDialog()
	{
		CustomSkinMenuController skin = GetComponentInChildren<CustomSkinMenuController>();
        skin.Release();

		if(_onCloseCallback != null)
		{
			_onCloseCallback();
		}

		base.DestroyDialog();
	}
	#endregion
}
