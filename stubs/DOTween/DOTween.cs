// Stand-in for DOTween (DG.Tweening): the DOTween class and the hidden component whose Update
// moves every playing tween on each engine frame, on scaled time or, after SetUpdate(true),
// on unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		static readonly List<Tween> _tweens = new List<Tween>();
		static DOTweenComponent _component;

		// Nothing to set: tweens are never recycled and safe mode is always on.
		public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
		{
		}

		public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
		{
			_tweens.Capacity = Math.Max(_tweens.Capacity, tweenersCapacity + sequencesCapacity);
		}

		// Kills every tween.
		public static void Clear(bool destroy = false)
		{
			foreach (var t in _tweens) t.active = false;
			_tweens.Clear();
		}

		public static Sequence Sequence()
		{
			return Add(new Sequence());
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Add(Values.OfFloat(getter, setter, endValue, duration));
		}

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return Add(new TweenerCore<int>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t), (a, b) => a + b));
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return Add(Values.OfVector3(getter, setter, endValue, duration));
		}

		internal static T Add<T>(T tween) where T : Tween
		{
			if (_component == null)
			{
				// Made on first use, and again when a scene load has taken the last one away.
				_component = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
			}
			_tweens.Add(tween);
			return tween;
		}

		internal static void Update()
		{
			foreach (var t in _tweens.ToArray())
			{
				if (t.active && t.isPlaying && !t.inSequence)
				{
					try
					{
						t.Goto(t.time + (t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime));
					}
					catch (Exception e)
					{
						// Safe mode: a failing tween is killed and the others go on.
						t.active = false;
						Debug.LogException(e);
					}
				}
			}
			_tweens.RemoveAll(t => !t.active || t.inSequence);
		}
	}

	internal class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			DOTween.Update();
		}
	}
}
