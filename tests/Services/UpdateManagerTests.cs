using System;
using System.Diagnostics;
using System.Linq;
using QUARENEX.Managers;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Services
{
	[Collection("Game")]
	public class UpdateManagerTests
	{
		// Runs frames until done or the wall-clock limit (the server time request is real).
		static void FramesUntil(Func<bool> done)
		{
			var clock = Stopwatch.StartNew();
			while (!done() && clock.Elapsed.TotalSeconds < 30)
				Player.Frame();
			Assert.True(done());
		}

		[Fact]
		public void TickAndOfflineCatchUpMoveTheTimers()
		{
			using (var game = new GameServices())
			{
				var userService = game.UserService;
				var (ingredient1, ingredient2, toolSpot) = CookTests.CookableChoice(userService);
				var cookSpot = userService.UserCookSpotList.First(x => x.ActionType == "Idle");
				var updateManager = new GameObject("UpdateManager").AddComponent<UpdateManager>();
				Player.Frame();
				bool ready = false;
				updateManager.Init(game.FirstLaunch, () => ready = true);
				FramesUntil(() => ready);

				userService.StartUserCookSpot(cookSpot, toolSpot, ingredient1, ingredient2, false, false);
				int cookTime = cookSpot.RemainTime;
				int shopRefresh = userService.UserData.ShopBuyRefreshRemainTime;
				Player.RunSeconds(5);
				Assert.InRange(cookSpot.RemainTime, cookTime - 5, cookTime - 3);
				Assert.InRange(userService.UserData.ShopBuyRefreshRemainTime, shopRefresh - 5, shopRefresh - 3);

				// Away for longer than the cook takes: the resume catches the timers up.
				Player.Pause(true);
				userService.UserData.SignOutTime = userService.UserData.SignOutTime.AddSeconds(-(cookTime + 60));
				shopRefresh = userService.UserData.ShopBuyRefreshRemainTime;
				Player.Pause(false);
				FramesUntil(() => cookSpot.ActionType == "Complete");
				Assert.Equal(0, cookSpot.RemainTime);
				Assert.True(userService.UserData.ShopBuyRefreshRemainTime < shopRefresh - cookTime);
			}
		}
	}
}
