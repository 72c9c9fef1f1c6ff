/*
 * Fades a CanvasGroup in from FromAlpha to fully opaque and, when a banner is set, stretches the
 * banner in two short steps, then invokes the callback given to Play. Every tween and wait runs on
 * unscaled time, so the effect also plays while the game is paused.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;

public class FadeInAnimation : UIAnimation
{
    public CanvasGroup Content;
    public GameObject Banner;
    public float FromAlpha = 0.5f;
    public float Duration = 0.2f;

    private Action _callback;

    override public void Play(Action callback)
    {
        _callback = callback;
        StartCoroutine(PlayAnimation());
    }

    public IEnumerator PlayAnimation()
    {
        Content.alpha = FromAlpha;
        Content.DOFade(1, Duration).SetEase(Ease.OutQuad, 1).SetUpdate(true);

        if (Banner != null)
        {
            // Banner pops from 0.9 to 0.97 and then to 1 on X only; Y and Z stay at 1.
            Banner.transform.localScale = new Vector3(0.9f, 1f, 1f);
            Banner.transform.DOScaleX(0.97f, 0.2f).SetEase(Ease.OutBack, 5).SetUpdate(true);
            yield return new WaitForSecondsRealtime(0.2f);

            Banner.transform.DOScaleX(1, 0.1f).SetEase(Ease.OutQuad).SetUpdate(true);
            yield return new WaitForSecondsRealtime(0.1f);
        }

        // With a banner, this wait follows the 0.3 seconds already spent, so with Duration 0.2 the
        // callback fires about 0.5 seconds after Play.
        yield return new WaitForSecondsRealtime(Duration);

        if (_callback != null)
            _callback();
    }
}
