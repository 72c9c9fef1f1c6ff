using Spine.Unity;
using UnityEngine;
using Xunit;

namespace Tests.Scripts
{
	// A Spine animator on its skeleton: a one-shot animation calls back once, when it completes.
	[Collection("Game")]
	public class AnimatorTests
	{
		static WaiterAnimator NewWaiter()
		{
			Player.Reset();
			var go = new GameObject("Waiter");
			go.AddComponent<SkeletonAnimation>();
			var animator = go.AddComponent<WaiterAnimator>();
			animator.Init(WaiterAnimationType.Idle);
			return animator;
		}

		[Fact]
		public void CallsBackWhenTheAnimationCompletes()
		{
			var animator = NewWaiter();
			Assert.Equal(WaiterAnimationType.Idle, animator.CurrentAnimation);

			int transitions = 0;
			animator.PlayAnimation(WaiterAnimationType.KitchenTransition, false, () => transitions++);
			Player.RunSeconds(0.3f);
			Assert.Equal(0, transitions);
			Player.RunSeconds(1f);
			Assert.Equal(1, transitions);
			Player.Reset();
		}

		// A looping animation calls back when it ends, and not when the one that it replaced ends.
		[Fact]
		public void ALoopCallsBackWhenItEnds()
		{
			var animator = NewWaiter();
			Player.RunSeconds(0.3f);
			int ends = 0;
			animator.PlayAnimation(WaiterAnimationType.IdleHold, true, () => ends++);
			Player.RunSeconds(1f);
			Assert.Equal(0, ends);
			animator.StopAnimation();
			Player.RunSeconds(0.1f);
			Assert.Equal(1, ends);
			Player.Reset();
		}

		// A sequence calls back once, when its last animation completes; a sequence of one that
		// loops goes on looping.
		[Fact]
		public void ASequenceCallsBackAtItsLastAnimation()
		{
			var animator = NewWaiter();
			int completes = 0;
			animator.PlayAnimation(new[] { WaiterAnimationType.KitchenTransition, WaiterAnimationType.RestaurantTransition }, false, () => completes++);
			Player.RunSeconds(0.7f);
			Assert.Equal(0, completes);
			Player.RunSeconds(0.6f);
			Assert.Equal(1, completes);

			int loops = 0;
			animator.SkeletonAnimation.AnimationState.Complete += entry => loops++;
			animator.PlayAnimation(new[] { WaiterAnimationType.Idle }, true);
			Player.RunSeconds(1.2f);
			Assert.Equal(2, loops);
			Player.Reset();
		}
	}
}
