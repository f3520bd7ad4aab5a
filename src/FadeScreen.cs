using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fade screen.
/// </summary>
public class FadeScreen : MonoBehaviour
{
	#region vars

	[Header("components")]	
	[SerializeField]
	private Image _background;

	private bool _isActive;
	public bool IsActive
	{
		get
		{
			return _isActive;
		}
		private set
		{
			_isActive = value;
		}
	}

	[SerializeField]
	private AnimationCurve _easing;
	
	/// <summary>
	/// Holds the latest fade routine so a newer fade can stop it.
	/// </summary>
	private IEnumerator _animationRoutine;
	private Color _origColor;
	private bool _isInitialised = false;
	
	#endregion
	
	#region methods

	/// <summary>
	/// Initialise this instance.
	/// </summary>
	public IEnumerator Initialise()
	{		
		// store original color
		_origColor = _background.color;
		// Needs an object tagged UICamera and a Canvas on this object. Sorting order 50 on the UI
		// layer puts the fade above canvases with a lower order. The stored original colour keeps
		// its RGB for every fade; only alpha changes.
		Camera uiCamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
		Canvas canvas = GetComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = uiCamera;
		canvas.sortingLayerName = "UI";
		canvas.sortingOrder = 50;
		
		// FadeRoutine checks this flag, so Initialise runs on the first fade if nothing called it
		// earlier.
		_isInitialised = true;

		yield return null;
	}
	
	/// <summary>
	/// Screen fade to specified alpha.
	/// </summary>
	/// <param name="targetAlpha">Target alpha.</param>
	/// <param name="animationLength">Animation length.</param>
	public void Fade(float targetAlpha, float animationLength = 1f, float delay = 0, Action OnAnimationStart = null, Action OnAnimationStep = null, Action OnAnimationComplete = null)
	{
		StartCoroutine(GetFadeRoutine(targetAlpha, animationLength, delay, OnAnimationStart, OnAnimationStep, OnAnimationComplete));		
	}

	/// <summary>
	/// Stops the previous fade before building the new one, so only the latest fade drives the
	/// alpha. The returned routine is not started here; the caller must run it.
	/// </summary>
	public IEnumerator GetFadeRoutine(float targetAlpha, float animationLength = 1f, float delay = 0, Action OnAnimationStart = null, Action OnAnimationStep = null, Action OnAnimationComplete = null)
	{
		if (_animationRoutine != null)
		{
			StopCoroutine(_animationRoutine);
		}
		
		_animationRoutine = FadeRoutine(targetAlpha, animationLength, delay, OnAnimationStart, OnAnimationStep, OnAnimationComplete);
		return _animationRoutine;
	}
	
	/// <summary>
	/// Fade the screen using an easing curve.
	/// </summary>
	/// <returns>The routine.</returns>
	/// <param name="targetAlpha">Target alpha.</param>
	/// <param name="animationLength">Animation length.</param>
	private IEnumerator FadeRoutine(float targetAlpha, float animationLength = 0.5f, float delay = 0, Action OnAnimationStart = null, Action OnAnimationStep = null, Action OnAnimationComplete = null)
	{		
		if(!_isInitialised)
		{
			yield return StartCoroutine (Initialise());
		}
		
		// make sure the background is shown
		if (!_background.gameObject.activeInHierarchy)
		{
			_background.gameObject.SetActive(true);
		}
		
		// set sane default if passed incorrect value
		if (animationLength < 0)
		{
			// A negative length becomes 1 second. Zero is kept, and progress then clamps to 1 on
			// the first frame with a positive frame time.
			animationLength = 1f;
		}
				
		if (delay > 0)
		{
			// The wait comes before OnAnimationStart, so the start callback fires after the delay.
			yield return new WaitForSeconds(delay);
		}
		
		if(OnAnimationStart != null)
		{
			OnAnimationStart();
		}
		
		bool runAnimation = false;
		
		// animation vars
		float time = 0;
		// Starts from the current alpha, so a fade that replaces an unfinished one continues from
		// the partial value.
		float startingAlpha = _background.color.a;
		float delta = targetAlpha - startingAlpha;
		
		// only run animation if there's actual movement to make
		if (Mathf.Abs(delta) > float.Epsilon)
		{
			runAnimation = true;
		}
		
		while (runAnimation)
		{
			time += Time.deltaTime;
			
			// Example: a length of 0.5 s at 60 fps adds about 0.033 per frame and reaches 1 after
			// about 30 frames.
			float progress = time / animationLength;
			progress = Mathf.Clamp01(progress);
			
			
			float scalar = _easing.Evaluate(progress);			
			// Example: start 0, target 0.8 and a curve value of 0.5 give alpha 0.4. The curve
			// should map 0 to 0 and 1 to 1 so the ends match.
			float alpha = startingAlpha + delta * scalar;
			_background.color = new Color(_origColor.r, _origColor.g, _origColor.b, alpha);
 				
			// The final frame forces the exact target alpha whatever the curve returns.
			// OnAnimationStep is not called for this frame.
			if (progress >= 1f)
			{
				runAnimation = false;
				
				// finish with a solid color
				_background.color = new Color(_origColor.r, _origColor.g, _origColor.b, targetAlpha);
			}
			else
			{
				if(OnAnimationStep != null)
				{
					OnAnimationStep();
				}
				
				yield return null;
			}			
		}

		// ensure the object remains hidden
		if(targetAlpha <= 0.01f)
		{
			// Targets of 0.01 or less count as hidden and turn the background off. The next fade
			// turns it back on.
			_background.gameObject.SetActive (false);
		}
		
		if(OnAnimationComplete != null)
		{
			// Runs after the background may already have been deactivated.
			OnAnimationComplete();
		}
	}
	
	#endregion
}
