using UnityEngine;

/// <summary>
/// AnimatedDialogItemElement is an item inside a dialog that can play its own In animation.
/// </summary>
public class AnimatedDialogItemElement : MonoBehaviour
{
	[SerializeField]
	protected AnimationScriptable _inAnimation;
    
	#region methods

	/// <summary>
	/// Prepare and play the item In transition.
	/// </summary>
	public void Show()
	{
		// Starts the animation and returns at once. With no animation set, nothing happens.
		if (_inAnimation != null)
		{
			StartCoroutine(_inAnimation.AnimationRoutine(transform));
		}
	}
	
	/// <summary>
	/// Returns the routine unstarted so a caller can run it and wait for it. Returns null when no
	/// animation is set.
	/// </summary>
	public System.Collections.IEnumerator GetShowRoutine()
	{
		if(_inAnimation != null)
		{
			return _inAnimation.AnimationRoutine(transform);
		}

		return null;
	}
	
	#endregion
}
