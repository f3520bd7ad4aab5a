/*
 * Base asset for coroutine animations; subclasses override AnimationRoutine, and the default
 * routine only waits one frame.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class AnimationScriptable : ScriptableObject {
    [SerializeField]
    protected float _animationLength;

    public virtual IEnumerator AnimationRoutine(Transform transform, Action OnAnimationStart = null, Action OnAnimationStep = null, Action OnAnimationComplete = null) {
        yield return null;
    }
}
