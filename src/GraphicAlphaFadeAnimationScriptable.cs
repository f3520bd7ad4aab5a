/*
 * Fades a UI Graphic's alpha along _fadeEasing over _animationLength seconds, reversed when
 * _playBackward is set. It uses the same start, per-frame step and completion callbacks as the
 * CanvasGroup fade.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(menuName = "Animations/Graphic Alpha Fade Animation", fileName = "GraphicAlphaFadeAnimationAsset")]
public class GraphicAlphaFadeAnimationScriptable : AnimationScriptable {
    [SerializeField]
    private AnimationCurve _fadeEasing;

    [SerializeField]
    private bool _playBackward;

    public override IEnumerator AnimationRoutine(Transform transform, Action OnAnimationStart, Action OnAnimationStep, Action OnAnimationComplete) {
        Graphic graphic = transform.GetComponent<Graphic>();
        // RGB is captured once before the loop, so every frame replaces only alpha; other color
        // changes made during the fade are overwritten.
        Color graphicOrigColor = graphic.color;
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
            // With _animationLength 0 and a nonzero frame time, progress is infinite and clamps to
            // 1, so the fade ends on its first frame.
            float progress = time / _animationLength;
            progress = Mathf.Clamp(progress, 0f, 1f);

            float alpha = _playBackward ? _fadeEasing.Evaluate(1f - progress) : _fadeEasing.Evaluate(progress);

            graphic.color = new Color(graphicOrigColor.r, graphicOrigColor.g, graphicOrigColor.b, alpha);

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
