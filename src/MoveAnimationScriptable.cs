/*
 * Moves the transform from its current world position toward _endPoint. Each frame it sits at the
 * start plus the start-to-end offset scaled by _easing at the clamped elapsed fraction. After the
 * last frame it snaps back to the start, then calls OnAnimationComplete.
 */
using System;
using System.Collections;
using UnityEngine;

[CreateAssetMenu(menuName = "Animations/Move Animation", fileName = "MoveAnimationAsset")]
public partial class MoveAnimationScriptable : AnimationScriptable {
    [SerializeField]
    private AnimationCurve _easing;

    bool _playBackward;

    public override IEnumerator AnimationRoutine(Transform transform, Action OnAnimationStart, Action OnAnimationStep, Action OnAnimationComplete) {
        if (OnAnimationStart != null) {
            OnAnimationStart();
        }

        Vector3 startPoint = transform.position;
        // The offset is fixed at start, so a curve value of 1 lands on _endPoint; e.g. start
        // (0,0,0), end (2,0,0) and curve value 0.5 give (1,0,0).
        Vector3 dist = _endPoint - startPoint;

        bool runAnimation = true;
        float time = 0;
        while (runAnimation) {
            time += Time.deltaTime;
            float progress = time / _animationLength;
            progress = Mathf.Clamp(progress, 0f, 1f);

            Vector3 charPos = _playBackward ? dist * _easing.Evaluate(1 - progress) : dist * _easing.Evaluate(progress);

            transform.position = startPoint + charPos;

            if (progress >= 1f) {
                runAnimation = false;
            } else {
                if (OnAnimationStep != null) {
                    OnAnimationStep();
                }
                yield return null;
            }
        }

        // Restoring startPoint leaves the object where it began once the routine completes.
        transform.position = startPoint;

        if (OnAnimationComplete != null) {
            OnAnimationComplete();
        }
    }
}
