/*
 * Base for popups that DialogManager runs through enumerators: the show routine activates the
 * object and plays the In animation on the first DialogElement child, and the close routine plays
 * the Out animation then calls DestroyDialog, which subclasses override to unhook or release
 * things before the base destroys the GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dialog.
/// </summary>
public abstract class Dialog<T> : Dialog where T : Dialog<T>
{
}

/// <summary>
/// Dialog.
/// </summary>
public abstract class Dialog : MonoBehaviour
{
	[SerializeField]
	protected AnimationScriptable _inAnimation;
	
	[SerializeField]
	protected AnimationScriptable _outAnimation;

	protected virtual void Awake()
	{
	}

	public virtual IEnumerator GetShowRoutine()
	{
		return ShowRoutine();
	}

	public virtual IEnumerator GetCloseRoutine()
	{
		return CloseRoutine();
	}

    protected virtual IEnumerator ShowRoutine()
	{
		if (!gameObject.activeInHierarchy)
		{
			gameObject.SetActive(true);
		}
		
		if (_inAnimation != null)
		{
			yield return StartCoroutine(_inAnimation.AnimationRoutine(GetComponentInChildren<DialogElement>().transform));
		}
		
		yield return null;
	}

	protected virtual IEnumerator CloseRoutine()
	{
		if (_outAnimation != null)
		{
			yield return StartCoroutine(_outAnimation.AnimationRoutine(GetComponentInChildren<DialogElement>().transform));
		}

		// Runs only after the Out animation has finished.
		DestroyDialog();
	}

	protected virtual void DestroyDialog()
	{
		Destroy(gameObject);
	}
}
