/*
 * Pulses an object's scale in a looping DOTween sequence while enabled. It grows to _scaleSize
 * times the Awake-time scale over _scalePeriod, then shrinks back.
 */
using DG.Tweening;
using UnityEngine;

public class ScaleObject : MonoBehaviour
{
    private Sequence _sequence;
    private Transform _transform;
    private Vector3 _originalScale;

    public float _scalePeriod = 0.2f;
    public float _scaleSize = 1.1f;

    public void Awake()
    {
        _transform = transform;
        // Captured once; every pulse is relative to this.
        _originalScale = _transform.localScale;
    }

    public void OnEnable()
    {
        // The guard stops a second sequence from stacking on the same transform.
        if (_sequence == null)
        {
            // Starts each enable from the base scale, whatever a killed sequence left behind.
            _transform.localScale = _originalScale;

            _sequence = DOTween.Sequence();
            // With defaults, scale 1 goes to 1.1 over 0.2 s and back over 0.2 s.
            _sequence.Append(_transform.DOScale(_originalScale * _scaleSize, _scalePeriod).SetEase(Ease.Linear));
            _sequence.Append(_transform.DOScale(_originalScale, _scalePeriod).SetEase(Ease.Linear));
            _sequence.SetLoops(-1);
            // Runs on unscaled time, so it keeps pulsing while the game is paused by timeScale.
            _sequence.SetUpdate(true);
            _sequence.Play();
        }
    }

    public void OnDisable()
    {
        if (_sequence != null)
        {
            _sequence.Kill();
            _sequence = null;
        }

        _transform.localScale = Vector3.one;
    }
}
