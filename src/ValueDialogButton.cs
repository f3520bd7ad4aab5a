/*
 * Re-raises its Button's clicks as OnValueDialogButtonOnClick; the event starts with an empty
 * delegate, so raising it with no subscribers does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Value dialog button.
/// </summary>
[RequireComponent(typeof(Button))]
public class ValueDialogButton : MonoBehaviour
{
	public event DoOnValueDialogButtonOnClick OnValueDialogButtonOnClick = delegate {};
    public delegate void DoOnValueDialogButtonOnClick();
	
    #region methods
	
	protected virtual void Awake()
	{
		// assign the delegate
		GetComponent<Button>().onClick.AddListener(() => { NotifyOnClick(); });
	}
	
	/// <summary>
	/// Raise event.
	/// </summary>
	protected virtual void NotifyOnClick()
	{
		if(OnValueDialogButtonOnClick != null)
		{
			OnValueDialogButtonOnClick();
		}
	}

    #endregion
}
