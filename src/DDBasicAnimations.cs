using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Simple animations run on a hidden helper object, so they need no component of their own.
/// </summary>
public static class DDBasicAnimations
{
    /// <summary>
    /// Runs the animation coroutines; made on first use and kept across scenes.
    /// </summary>
    private class Runner : MonoBehaviour
    {
        public readonly Dictionary<Transform, KeyValuePair<Coroutine, Vector3>> Scalings =
            new Dictionary<Transform, KeyValuePair<Coroutine, Vector3>>();
    }

    private static Runner _runner;

    /// <summary>
    /// Scales the target up from nothing to its size along the curve (linear when null) over
    /// duration seconds, then reports AnimationFinished. Starting again on a target that is
    /// still scaling takes over its end size and drops the earlier callback.
    /// </summary>
    public static void SimpleTransformScaling(Transform target, float duration, AnimationCurve curve, DDAnimator.DDAnimationEvent onEvent = null)
    {
        if (_runner == null)
        {
            GameObject holder = new GameObject("DDBasicAnimations");
            Object.DontDestroyOnLoad(holder);
            _runner = holder.AddComponent<Runner>();
        }

        Vector3 endScale = target.localScale;
        KeyValuePair<Coroutine, Vector3> running;
        if (_runner.Scalings.TryGetValue(target, out running))
        {
            _runner.StopCoroutine(running.Key);
            endScale = running.Value;
        }

        _runner.Scalings[target] = new KeyValuePair<Coroutine, Vector3>(null, endScale);
        Coroutine routine = _runner.StartCoroutine(Scale(target, endScale, duration, curve, onEvent));
        if (_runner.Scalings.ContainsKey(target))
        {
            _runner.Scalings[target] = new KeyValuePair<Coroutine, Vector3>(routine, endScale);
        }
    }

    private static IEnumerator Scale(Transform target, Vector3 endScale, float duration, AnimationCurve curve, DDAnimator.DDAnimationEvent onEvent)
    {
        float time = 0f;
        while (time < duration && target != null)
        {
            float t = time / duration;
            target.localScale = endScale * (curve != null ? curve.Evaluate(t) : t);
            yield return null;
            time += Time.unscaledDeltaTime;
        }

        _runner.Scalings.Remove(target);
        if (target == null)
        {
            yield break;
        }

        target.localScale = endScale;
        if (onEvent != null)
        {
            onEvent(DDAnimator.AnimationEventType.AnimationFinished);
        }
    }
}
