// Stand-in for DOTween (DG.Tweening): the DOxxx shortcuts on engine objects. Each tween keeps its
// target and stops quietly once the target is destroyed.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return On(target, Values.OfVector3(() => target.localScale, x => target.localScale = x, endValue, duration));
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return On(target, Values.OfFloat(() => target.localScale.x, x => target.localScale = new Vector3(x, target.localScale.y, target.localScale.z), endValue, duration));
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return On(target, Values.OfFloat(() => target.localScale.y, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue, duration));
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return On(target, Values.OfVector3(() => target.position, x => target.position = snapping ? new Vector3(Snap(x.x), Snap(x.y), Snap(x.z)) : x, endValue, duration));
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return On(target, Values.OfFloat(() => target.position.x, x => target.position = new Vector3(snapping ? Snap(x) : x, target.position.y, target.position.z), endValue, duration));
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return On(target, Values.OfFloat(() => target.position.y, y => target.position = new Vector3(target.position.x, snapping ? Snap(y) : y, target.position.z), endValue, duration));
		}

		// The Euler angles go straight from their start to the end values.
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
		{
			// DOTween's DORotate tweens the world rotation, but this stub reads and writes
			// localEulerAngles, so the result differs whenever a parent is rotated.
			return On(target, Values.OfVector3(() => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration));
		}

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return On(target, Values.OfVector2(() => target.anchoredPosition, x => target.anchoredPosition = snapping ? new Vector2(Snap(x.x), Snap(x.y)) : x, endValue, duration));
		}

		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return On(target, Values.OfFloat(() => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(snapping ? Snap(x) : x, target.anchoredPosition.y), endValue, duration));
		}

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return On(target, Values.OfFloat(() => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, snapping ? Snap(y) : y), endValue, duration));
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return On(target, Values.OfVector2(() => target.sizeDelta, x => target.sizeDelta = snapping ? new Vector2(Snap(x.x), Snap(x.y)) : x, endValue, duration));
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return On(target, Values.OfFloat(() => target.alpha, x => target.alpha = x, endValue, duration));
		}

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return On(target, Values.OfFloat(() => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, duration));
		}

		public static Tweener DOColor(this Graphic target, Color endValue, float duration)
		{
			return On(target, new TweenerCore<Color>(() => target.color, x => target.color = x, endValue, duration,
				(a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
				(a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a)));
		}

		public static Tweener DOFillAmount(this Image target, float endValue, float duration)
		{
			return On(target, Values.OfFloat(() => target.fillAmount, x => target.fillAmount = x, endValue, duration));
		}

		// The end text is written in from the left over the duration.
		public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
		{
			// richTextEnabled, scrambleMode and scrambleChars are ignored in this stub, so
			// rich-text tags count as characters and can be cut mid-tag; DOTween skips over tags
			// when richTextEnabled is true.
			return On(target, new TweenerCore<string>(() => target.text, x => target.text = x, endValue, duration,
				(a, b, t) => t >= 1f ? b : b.Substring(0, (int)(b.Length * t)), (a, b) => a + b));
		}

		static Tweener On(UnityEngine.Object target, Tweener tween)
		{
			tween.target = target;
			tween.hasTarget = true;
			return DOTween.Add(tween);
		}

		static float Snap(float value)
		{
			return (float)Math.Round(value);
		}
	}

	// How each kind of value moves between its start and end.
	internal static class Values
	{
		internal static Tweener OfFloat(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
		}

		internal static Tweener OfVector2(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			return new TweenerCore<Vector2>(getter, setter, endValue, duration,
				(a, b, t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t),
				(a, b) => new Vector2(a.x + b.x, a.y + b.y));
		}

		internal static Tweener OfVector3(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return new TweenerCore<Vector3>(getter, setter, endValue, duration,
				(a, b, t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t),
				(a, b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z));
		}
	}
}
