using System;
using System.Collections;
using UnityEngine;

[CreateAssetMenu(menuName = "Animations/Scale Animation", fileName = "ScaleAnimationAsset")]
public class ScaleAnimationScriptable : AnimationScriptable {
    [SerializeField]
    private AnimationCurve _scaleEasing;

    [SerializeField]
    private bool _playBackward;

    /// <summary>
    /// Scales the transform along the curve, from 0 to 1 (from 1 to 0 when playing backward), so a
    /// shop slot shrunk to zero grows back in. The object is activated first.
    /// </summary>
    public override IEnumerator AnimationRoutine(Transform transform, Action OnAnimationStart, Action OnAnimationStep, Action OnAnimationComplete) {
        if (!transform.gameObject.activeInHierarchy) {
            transform.gameObject.SetActive(true);
        }

        if (OnAnimationStart != null) {
            OnAnimationStart();
        }

        float time = 0;
        float progress = 0;
        while (progress < 1f) {
            time += Time.deltaTime;
            progress = Mathf.Clamp(time / _animationLength, 0f, 1f);

            float scale = _playBackward ? _scaleEasing.Evaluate(1f - progress) : _scaleEasing.Evaluate(progress);
            transform.localScale = new Vector3(scale, scale, 1f);

            if (progress < 1f) {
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
