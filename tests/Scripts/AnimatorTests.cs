using Spine.Unity;
using UnityEngine;
using Xunit;

namespace Tests.Scripts
{
	// A Spine animator on its skeleton: a one-shot animation calls back once, when it completes.
	[Collection("Game")]
	public class AnimatorTests
	{
		[Fact]
		public void CallsBackWhenTheAnimationCompletes()
		{
			Player.Reset();
			var go = new GameObject("Waiter");
			go.AddComponent<SkeletonAnimation>();
			var animator = go.AddComponent<WaiterAnimator>();
			animator.Init(WaiterAnimationType.Idle);
			Assert.Equal(WaiterAnimationType.Idle, animator.CurrentAnimation);

			int transitions = 0;
			animator.PlayAnimation(WaiterAnimationType.KitchenTransition, false, () => transitions++);
			Player.RunSeconds(0.3f);
			Assert.Equal(0, transitions);
			Player.RunSeconds(1f);
			Assert.Equal(1, transitions);
			Player.Reset();
		}
	}
}
