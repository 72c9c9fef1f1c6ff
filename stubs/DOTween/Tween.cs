// Stand-in for DOTween (DG.Tweening): a tween moves its value to the end value over its duration,
// after its delay and for its loops, on the engine's frames (see DOTween.cs for the driver).
using System;
using UnityEngine;

namespace DG.Tweening
{
	public abstract class Tween
	{
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal float overshoot = 1.70158f;
		internal bool isIndependentUpdate;
		internal TweenCallback onComplete;
		internal UnityEngine.Object target;
		internal bool hasTarget;
		internal bool active = true;
		internal bool isPlaying = true;
		internal bool inSequence;
		// Time since the tween was created or rewound, its delay included.
		internal float time;
		bool _startupDone;
		bool _complete;

		// The length of one loop.
		internal abstract float Duration { get; }

		internal float FullDuration { get { return delay + Duration * Math.Max(loops, 1); } }

		// Reads the start values from the target, once.
		internal abstract void Startup();

		// Puts the target where it is at this position of one loop (0..Duration).
		internal abstract void Render(float position, int loop);

		internal bool TargetDestroyed { get { return hasTarget && target == null; } }

		// Moves the tween to the given time; callbacks fire as they are crossed.
		internal void Goto(float newTime)
		{
			if (!active) return;
			if (TargetDestroyed)
			{
				active = false;
				return;
			}
			if (newTime < time) _complete = false;
			time = newTime;
			if (newTime < delay) return;
			if (!_startupDone)
			{
				_startupDone = true;
				Startup();
			}
			float d = Duration;
			float t = newTime - delay;
			int loop;
			float position;
			bool done = loops >= 0 && (d <= 0f || t >= d * loops - 0.0001f);
			if (done)
			{
				loop = Math.Max(loops, 1) - 1;
				position = d;
			}
			else
			{
				loop = (int)(t / d);
				position = t - loop * d;
			}
			if (loopType == LoopType.Yoyo && loop % 2 == 1) position = d - position;
			Render(position, loop);
			if (done && !_complete)
			{
				_complete = true;
				if (!inSequence) active = false;
				if (onComplete != null) onComplete();
			}
		}

		public void Kill(bool complete = false)
		{
			if (complete) Complete();
			active = false;
		}

		public void Complete()
		{
			if (active && loops >= 0) Goto(FullDuration);
		}

		public bool IsComplete()
		{
			return _complete;
		}

		internal float Eased(float t)
		{
			float s = overshoot;
			switch (ease)
			{
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return -t * (t - 2f);
				case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
				case Ease.InBack: return t * t * ((s + 1f) * t - s);
				case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
				case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
				case Ease.OutCirc: t -= 1f; return (float)Math.Sqrt(1f - t * t);
				default: return t;
			}
		}
	}

	public abstract class Tweener : Tween
	{
		internal bool isRelative;

		internal abstract void SetFrom(bool relative);
	}

	// A tween of one value of type T through a getter and a setter.
	internal class TweenerCore<T> : Tweener
	{
		readonly DOGetter<T> _getter;
		readonly DOSetter<T> _setter;
		readonly Func<T, T, float, T> _lerp;
		readonly Func<T, T, T> _add;
		readonly float _duration;
		T _start;
		T _end;
		bool _fromSet;

		internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
		{
			_getter = getter;
			_setter = setter;
			_end = endValue;
			_duration = duration;
			_lerp = lerp;
			_add = add;
		}

		internal override float Duration { get { return _duration; } }

		internal override void Startup()
		{
			if (_fromSet) return;
			_start = _getter();
			if (isRelative) _end = _add(_start, _end);
		}

		// The target jumps to the given value now and tweens back to where it was.
		internal override void SetFrom(bool relative)
		{
			if (TargetDestroyed) return;
			T current = _getter();
			_start = relative ? _add(current, _end) : _end;
			_end = current;
			_fromSet = true;
			_setter(_start);
		}

		internal override void Render(float position, int loop)
		{
			float t = _duration <= 0f ? 1f : Math.Min(position / _duration, 1f);
			_setter(_lerp(_start, _end, Eased(t)));
		}
	}

	public sealed class Sequence : Tween
	{
		struct Item
		{
			public float at;
			public Tween tween;
			public TweenCallback callback;
		}

		readonly System.Collections.Generic.List<Item> _items = new System.Collections.Generic.List<Item>();
		float _duration;
		float _lastPosition;
		int _lastLoop = -1;
		bool _freshLoop;

		internal override float Duration { get { return _duration; } }

		internal override void Startup()
		{
		}

		public Sequence Append(Tween t)
		{
			return Insert(_duration, t);
		}

		public Sequence Insert(float atPosition, Tween t)
		{
			t.inSequence = true;
			t.isPlaying = false;
			_items.Add(new Item { at = atPosition, tween = t });
			_duration = Math.Max(_duration, atPosition + t.FullDuration);
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			_duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			_items.Add(new Item { at = _duration, callback = callback });
			return this;
		}

		internal override void Render(float position, int loop)
		{
			if (loop != _lastLoop)
			{
				// A new loop: the rest of the last one plays out, then every item starts over.
				if (_lastLoop >= 0)
				{
					RenderItems(_lastPosition, _duration);
					foreach (var item in _items)
					{
						if (item.tween != null) item.tween.Goto(0f);
					}
				}
				_lastLoop = loop;
				_lastPosition = 0f;
				_freshLoop = true;
			}
			RenderItems(_lastPosition, position);
			_lastPosition = position;
			_freshLoop = false;
		}

		void RenderItems(float from, float to)
		{
			foreach (var item in _items.ToArray())
			{
				if (!active) return;
				if (item.callback != null)
				{
					if (item.at <= to && (item.at > from || (_freshLoop && item.at == from))) item.callback();
				}
				else if (to >= item.at)
				{
					float local = Math.Min(to - item.at, item.tween.FullDuration);
					if (local != item.tween.time || item.tween.time == 0f) item.tween.Goto(local);
				}
			}
		}
	}
}
