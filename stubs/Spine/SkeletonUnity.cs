// Stand-in for the Spine Unity runtime (spine-unity): the skeleton components and the data asset.
// They draw nothing; each frame they move their animation state on by Time.deltaTime.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
	public class SkeletonDataAsset : ScriptableObject
	{
		SkeletonData _skeletonData;

		public SkeletonData GetSkeletonData(bool quiet)
		{
			if (_skeletonData == null) _skeletonData = new SkeletonData();
			return _skeletonData;
		}

		public void Clear()
		{
			_skeletonData = null;
		}
	}

	public class SkeletonAnimation : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public Skeleton skeleton;
		public AnimationState state;

		public Skeleton Skeleton { get { Initialize(false); return skeleton; } }

		public AnimationState AnimationState { get { Initialize(false); return state; } }

		// Builds the skeleton and a new animation state from the data asset.
		public void Initialize(bool overwrite)
		{
			if (state != null && !overwrite) return;
			SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : null;
			skeleton = new Skeleton(data);
			state = new AnimationState(new AnimationStateData(data));
		}

		void Awake()
		{
			Initialize(false);
		}

		void Update()
		{
			state.Update(Time.deltaTime);
			state.Apply(skeleton);
		}
	}

	public class SkeletonGraphic : MaskableGraphic
	{
		public SkeletonDataAsset skeletonDataAsset;
		Skeleton _skeleton;
		AnimationState _state;

		public Skeleton Skeleton { get { Initialize(false); return _skeleton; } }

		public AnimationState AnimationState { get { Initialize(false); return _state; } }

		public void Initialize(bool overwrite)
		{
			if (_state != null && !overwrite) return;
			SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : null;
			_skeleton = new Skeleton(data);
			_state = new AnimationState(new AnimationStateData(data));
		}

		void Update()
		{
			Initialize(false);
			_state.Update(Time.deltaTime);
			_state.Apply(_skeleton);
		}
	}
}
