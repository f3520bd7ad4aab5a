/*
 * Fades a CanvasGroup over _animationLength seconds. Each frame, the clamped elapsed fraction goes
 * through _fadeEasing, at 1 - progress when _playBackward is set, and becomes the alpha. The
 * object is activated first. OnAnimationStep runs on every frame except the last, and
 * OnAnimationComplete runs after the final alpha is set.
 */
using System;
using System.Collections;
using UnityEngine;

[CreateAssetMenu(menuName = "Animations/Canvas Group Alpha Fade Animation", fileName = "CanvasGroupAlphaFadeAnimationAsset")]
public class CanvasGroupAlphaFadeAnimationScriptable : AnimationScriptable {
    [SerializeField]
    private AnimationCurve _fadeEasing;

    [SerializeField]
    private bool _playBackward;

    public override IEnumerator AnimationRoutine(Transform transform, Action OnAnimationStart, Action OnAnimationStep, Action OnAnimationComplete) {
        CanvasGroup cvGroup = transform.GetComponent<CanvasGroup>();
        if (!transform.gameObject.activeInHierarchy) {
            transform.gameObject.SetActive(true);
        }

        if (OnAnimationStart != null) {
            OnAnimationStart();
        }

        bool runAnimation = true;
        float time = 0;
        while (runAnimation) {
            time += Time.deltaTime;
            // Clamping makes the last frame land exactly on curve time 1, or 0 backward; e.g. 0.2
            // s into a 0.5 s fade gives progress 0.4, or curve time 0.6 backward.
            float progress = time / _animationLength;
            progress = Mathf.Clamp(progress, 0f, 1f);

            cvGroup.alpha = _playBackward ? _fadeEasing.Evaluate(1f - progress) : _fadeEasing.Evaluate(progress);

            if (progress >= 1f) {
                runAnimation = false;
            } else {
                if (OnAnimationStep != null) {
                    OnAnimationStep();
                }
                yield return null;
            }
        }

        if (OnAnimationComplete != null) {
            OnAnimationComplete();
        }
    }
}
