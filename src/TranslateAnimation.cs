/*
 * Slides a RectTransform from FromPosition to ToPosition with an overshooting ease on unscaled
 * time. The callback fires after DelayCallback seconds, independent of Duration, so it can run
 * before or after the slide ends.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;

public class TranslateAnimation : UIAnimation
{
    public RectTransform Content;
    public Vector2 FromPosition;
    public Vector2 ToPosition = Vector2.zero;
    public float Duration = 0.2f;
    public float EaseOutValue = 2;
    public float DelayCallback = 0.2f;

    private Action _callback;

    override public void Play(Action callback)
    {
        _callback = callback;
        StartCoroutine(PlayAnimation());
    }

    public IEnumerator PlayAnimation()
    {
        Content.anchoredPosition = FromPosition;
        Content.DOAnchorPos(ToPosition, Duration).SetEase(Ease.OutBack, EaseOutValue).SetUpdate(true);

        yield return new WaitForSecondsRealtime(DelayCallback);

        if (_callback != null)
            _callback();
    }
}
