using System.Collections;
using UnityEngine;

/// <summary>
/// Draws attention to a button by growing it briefly and shrinking it back.
/// </summary>
public class PulseButton : MonoBehaviour
{
    [SerializeField]
    private float _pulseScale = 1.2f;

    [SerializeField]
    private float _duration = 0.4f;

    private Vector3 _baseScale;
    private Coroutine _pulse;

    /// <summary>
    /// Pulses the button once.
    /// </summary>
    public void Pulse()
    {
        if (_pulse != null)
        {
            StopCoroutine(_pulse);
            transform.localScale = _baseScale;
        }
        _pulse = StartCoroutine(PulseRoutine());
    }

    private IEnumerator PulseRoutine()
    {
        _baseScale = transform.localScale;
        float time = 0f;
        while (time < _duration)
        {
            time += Time.unscaledDeltaTime;
            float up = 1f - Mathf.Abs(2f * Mathf.Clamp01(time / _duration) - 1f);
            transform.localScale = _baseScale * (1f + (_pulseScale - 1f) * up);
            yield return null;
        }
        transform.localScale = _baseScale;
        _pulse = null;
    }
}
