/*
 * Pulses an Image's alpha in a looping DOTween sequence while enabled. It fades from FromAlpha to
 * ToAlpha, holds for ToDelay, fades back, and repeats. Disabling kills the loop and starts a fade
 * back to FromAlpha.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FadeObject : MonoBehaviour
{
    private Sequence _sequence;
    private Image _image;

    public float ToDelay;
    public float FadePeriod = 0.5f;
    public float FromAlpha = 1f;
    public float ToAlpha = 0.2f;

    public void Awake()
    {
        _image = GetComponent<Image>();
    }

    public void OnEnable()
    {
        // The null check prevents stacking a second sequence on the same image.
        if (_sequence == null)
        {
            _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, FromAlpha);

            _sequence = DOTween.Sequence();
            _sequence.Append(_image.DOFade(ToAlpha, FadePeriod).SetEase(Ease.Linear));
            _sequence.AppendInterval(ToDelay);
            _sequence.Append(_image.DOFade(FromAlpha, FadePeriod).SetEase(Ease.Linear));
            // -1 loops forever; SetUpdate(true) keeps it running while timeScale is zero.
            _sequence.SetLoops(-1);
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

        _image.DOFade(FromAlpha, FadePeriod).SetEase(Ease.Linear);
    }
}
