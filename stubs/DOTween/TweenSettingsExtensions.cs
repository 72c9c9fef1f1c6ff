// Stand-in for DOTween (DG.Tweening): the chained settings of a tween.
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
		{
			t.ease = ease;
			t.overshoot = overshoot;
			return t;
		}

		// True: the tween runs on unscaled time, so it goes on while Time.timeScale is 0.
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.isIndependentUpdate = isIndependentUpdate;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		// -1 loops forever.
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops;
			t.loopType = loopType;
			return t;
		}

		// The end value is taken as an offset from the start value.
		public static T SetRelative<T>(this T t) where T : Tweener
		{
			t.isRelative = true;
			return t;
		}

		// The target jumps to the end value (or start plus end, when relative) and tweens back.
		public static T From<T>(this T t, bool isRelative = false) where T : Tweener
		{
			t.SetFrom(isRelative);
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T Play<T>(this T t) where T : Tween
		{
			t.isPlaying = true;
			return t;
		}
	}
}
