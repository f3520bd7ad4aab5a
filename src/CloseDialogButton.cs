using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Close dialog button.
/// </summary>
[RequireComponent(typeof(Button))]
public class CloseDialogButton : MonoBehaviour
{
	/// <summary>
	/// Wired in Awake; the click calls DialogManager.CloseDialog and refers to no particular
	/// dialog.
	/// </summary>
	private void Awake()
	{
		// capture click
		GetComponent<Button>().onClick.AddListener(OnCloseDialogButtonOnClick);
	}

	void Start()
	{
	}

	#region methods

	/// <summary>
	/// Called on button click.
	/// </summary>
	private void OnCloseDialogButtonOnClick()
	{
		DialogManager.Instance.CloseDialog();
	}

	#endregion

}
