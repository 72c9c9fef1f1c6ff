/*
 * Wiggles a UI element by rotating it about Z in a looping DOTween sequence while enabled. Each
 * loop swings left and right twice, then rests for _delay. Disabling kills the loop and levels the
 * rotation.
 */
using DG.Tweening;
using UnityEngine;

public class ShakeObject : MonoBehaviour
{
    private Sequence _sequence;
    private RectTransform _rect;
    private Vector2 _originalPosition;

    public float _shakePeriod = 0.2f;
    public float _shakeAmplitude = 10f;
    public float _randomRange = 0.2f;
    public float _delay = 1.5f;

    public void Awake()
    {
        _rect = GetComponent<RectTransform>();
        // Only position is captured; rotation is what animates, and OnDisable levels it to zero.
        _originalPosition = _rect.anchoredPosition;
    }

    public void OnEnable()
    {
        if (_sequence == null)
        {
            _rect.anchoredPosition = _originalPosition;

            // Each swing leg takes a quarter of _shakePeriod: 0.2 gives 0.05 s per leg.
            var subPeriod = _shakePeriod / 4f;

            _sequence = DOTween.Sequence();
            // OutCirc eases out to each extreme and InCirc eases back toward zero, giving a quick
            // snap out and a slow start back.
            _sequence.Append(_rect.DORotate(new Vector3(0, 0, -_shakeAmplitude), subPeriod).SetEase(Ease.OutCirc));
            _sequence.Append(_rect.DORotate(new Vector3(0, 0, 0), subPeriod).SetEase(Ease.InCirc));
            _sequence.Append(_rect.DORotate(new Vector3(0, 0, _shakeAmplitude), subPeriod).SetEase(Ease.OutCirc));
            _sequence.Append(_rect.DORotate(new Vector3(0, 0, 0), subPeriod).SetEase(Ease.InCirc));

            // The second, identical pass makes two full wiggles, 0.4 s with defaults.
            _sequence.Append(_rect.DORotate(new Vector3(0, 0, -_shakeAmplitude), subPeriod).SetEase(Ease.OutCirc));
            _sequence.Append(_rect.DORotate(new Vector3(0, 0, 0), subPeriod).SetEase(Ease.InCirc));
            _sequence.Append(_rect.DORotate(new Vector3(0, 0, _shakeAmplitude), subPeriod).SetEase(Ease.OutCirc));
            _sequence.Append(_rect.DORotate(new Vector3(0, 0, 0), subPeriod).SetEase(Ease.InCirc));

            // With defaults each loop lasts 0.4 + 1.5 = 1.9 s.
            _sequence.AppendInterval(_delay);
            _sequence.SetUpdate(true);
            // Infinite loops on unscaled time, so it keeps shaking while timeScale is zero.
            _sequence.SetLoops(-1); 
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

        // Zeroes rotation so an object disabled mid-swing is not left tilted.
        _rect.localEulerAngles = Vector3.zero;
    }
}
