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
		// Held apart from the serialized fields, so a copy made by Instantiate builds its own.
		readonly SkeletonRuntime _runtime = new SkeletonRuntime();

		public Skeleton skeleton { get { return Skeleton; } }

		public AnimationState state { get { return AnimationState; } }

		public Skeleton Skeleton { get { Initialize(false); return _runtime.skeleton; } }

		public AnimationState AnimationState { get { Initialize(false); return _runtime.state; } }

		// Builds the skeleton and a new animation state from the data asset.
		public void Initialize(bool overwrite)
		{
			_runtime.Initialize(skeletonDataAsset, overwrite);
		}

		void Update()
		{
			_runtime.Update();
		}
	}

	public class SkeletonGraphic : MaskableGraphic
	{
		public SkeletonDataAsset skeletonDataAsset;
		readonly SkeletonRuntime _runtime = new SkeletonRuntime();

		public Skeleton Skeleton { get { Initialize(false); return _runtime.skeleton; } }

		public AnimationState AnimationState { get { Initialize(false); return _runtime.state; } }

		public void Initialize(bool overwrite)
		{
			_runtime.Initialize(skeletonDataAsset, overwrite);
		}

		void Update()
		{
			_runtime.Update();
		}
	}

	internal class SkeletonRuntime
	{
		internal Skeleton skeleton;
		internal AnimationState state;

		internal void Initialize(SkeletonDataAsset asset, bool overwrite)
		{
			if (state != null && !overwrite) return;
			SkeletonData data = asset != null ? asset.GetSkeletonData(false) : null;
			skeleton = new Skeleton(data);
			state = new AnimationState(new AnimationStateData(data));
		}

		internal void Update()
		{
			if (state == null) return;
			state.Update(Time.deltaTime);
			state.Apply(skeleton);
		}
	}
}
