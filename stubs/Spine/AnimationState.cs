// Stand-in for the Spine runtime (spine-csharp): an animation state that plays each named
// animation for a fixed short time and raises Start, Complete (at each loop end or once at the
// end) and End (when the entry is replaced or its track ends) as Spine does.
using System.Collections.Generic;

namespace Spine
{
	public class Animation
	{
		// Skeleton data is not loaded here, so every named animation lasts this long.
		internal const float DefaultDuration = 0.5f;

		internal Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
		}

		public string Name { get; private set; }

		internal float Duration { get; private set; }
	}

	public class EventData
	{
		internal EventData(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	public class Event
	{
		internal Event(EventData data)
		{
			Data = data;
		}

		public EventData Data { get; private set; }
	}

	public class AnimationStateData
	{
		public AnimationStateData(SkeletonData skeletonData)
		{
			SkeletonData = skeletonData;
		}

		internal SkeletonData SkeletonData { get; private set; }

		public float DefaultMix { get; set; }
	}

	public class TrackEntry
	{
		public Animation animation;
		internal TrackEntry next;
		internal bool applied;
		internal int completedLoops;

		internal bool Loop { get; set; }

		internal float Delay { get; set; }

		internal float TrackTime { get; set; }

		public float TrackEnd { get; set; }
	}

	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);
		public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

		public event TrackEntryDelegate Start;
		public event TrackEntryDelegate End;
		public event TrackEntryDelegate Complete;
		public event TrackEntryEventDelegate Event;

		readonly List<TrackEntry> _tracks = new List<TrackEntry>();
		readonly List<TrackEntry> _ending = new List<TrackEntry>();

		public AnimationState(AnimationStateData data)
		{
			Data = data;
		}

		public AnimationStateData Data { get; private set; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			return SetAnimation(trackIndex, new Animation(animationName, Animation.DefaultDuration), loop);
		}

		public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
		{
			return SetAnimation(trackIndex, new Animation("<empty>", 0f), false);
		}

		// Queued after the last entry of the track; a delay of 0 or less counts from the end of
		// that entry's animation (or of its current loop).
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry last = Track(trackIndex);
			if (last == null) return SetAnimation(trackIndex, animationName, loop);
			while (last.next != null) last = last.next;
			var entry = NewEntry(new Animation(animationName, Animation.DefaultDuration), loop);
			if (delay <= 0f)
			{
				float duration = last.animation.Duration;
				if (last.Loop && duration > 0f) delay += duration * (1 + (int)(last.TrackTime / duration));
				else delay += System.Math.Max(duration, last.TrackTime);
			}
			entry.Delay = delay;
			last.next = entry;
			return entry;
		}

		public void Update(float delta)
		{
			foreach (var entry in _ending.ToArray())
			{
				_ending.Remove(entry);
				if (End != null) End(entry);
			}
			for (int i = 0; i < _tracks.Count; i++)
			{
				TrackEntry current = _tracks[i];
				if (current == null) continue;
				current.TrackTime += delta;
				float duration = current.animation.Duration;
				if (current.Loop && duration > 0f)
				{
					while ((current.completedLoops + 1) * duration <= current.TrackTime)
					{
						current.completedLoops++;
						if (Complete != null) Complete(current);
					}
				}
				else if (current.completedLoops == 0 && current.TrackTime >= duration)
				{
					current.completedLoops = 1;
					if (Complete != null) Complete(current);
				}
				if (_tracks[i] != current) continue;
				if (current.next != null && current.TrackTime >= current.next.Delay)
				{
					TrackEntry next = current.next;
					next.TrackTime = current.TrackTime - next.Delay;
					_tracks[i] = next;
					if (Start != null) Start(next);
					if (End != null) End(current);
				}
				else if (current.TrackTime >= current.TrackEnd)
				{
					_tracks[i] = null;
					if (End != null) End(current);
				}
			}
		}

		public bool Apply(Skeleton skeleton)
		{
			foreach (var entry in _tracks)
			{
				if (entry != null) entry.applied = true;
			}
			return true;
		}

		TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			TrackEntry current = Track(trackIndex);
			var entry = NewEntry(animation, loop);
			while (_tracks.Count <= trackIndex) _tracks.Add(null);
			_tracks[trackIndex] = entry;
			if (current != null)
			{
				// An entry that was never applied ends at once; one that was ends after the mix,
				// on the next update.
				if (current.applied) _ending.Add(current);
				else if (End != null) End(current);
			}
			if (Start != null) Start(entry);
			return entry;
		}

		TrackEntry Track(int trackIndex)
		{
			return trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
		}

		static TrackEntry NewEntry(Animation animation, bool loop)
		{
			return new TrackEntry { animation = animation, Loop = loop, TrackEnd = float.MaxValue };
		}
	}
}
