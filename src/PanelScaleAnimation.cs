/*
 * Pops a panel from 95% to 98% scale with an overshooting ease, then settles it at full size on
 * unscaled time, and invokes the callback after about 0.31 seconds of real time.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;

public class PanelScaleAnimation : UIAnimation
{
    public GameObject Content;

    private float _duration = 0.2f;
    private Action _callback;

    override public void Play(Action callback)
    {
        _callback = callback;
        StartCoroutine(PlayAnimation());
    }

    public IEnumerator PlayAnimation()
    {
        Content.transform.localScale = Vector3.one * 0.95f;

        // Holds the 0.95 scale for at least 0.01 real seconds before the first tween starts.
        yield return new WaitForSecondsRealtime(0.01f);

        Content.transform.DOScale(Vector3.one * 0.98f, _duration).SetEase(Ease.OutBack, 5).SetUpdate(true);

        yield return new WaitForSecondsRealtime(_duration);

        Content.transform.DOScale(Vector3.one, _duration / 2).SetEase(Ease.OutQuad).SetUpdate(true);

        yield return new WaitForSecondsRealtime(_duration / 2);

        if (_callback != null)
            _callback();
    }
}
