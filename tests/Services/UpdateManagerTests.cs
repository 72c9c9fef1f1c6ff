using Melsatra;
using QUARENEX.Services;
using Tests.Jobs;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Services
{
	[Collection("Game")]
	public class UpdateManagerTests
	{
		[Fact]
		public void J02_AResumeCatchesTheTimersUp()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				// The game time counts the time played, which the pause saves.
				float gameTime = GameTime.CurrentGameTime;
				game.Run("wait 10", "pause");
				Assert.Equal(gameTime + 10, userService.UserData.GameTime, 0.5f);
				var cookSpot = KitchenTests.Cook(userService, 1);
				int cookTime = cookSpot.RemainTime;
				// Away for longer than the cook takes (the pause's sign-out time moved back): the
				// resume catches the timers up.
				Player.Pause(true);
				userService.UserData.SignOutTime = userService.UserData.SignOutTime.AddSeconds(-(cookTime + 60));
				int shopRefresh = userService.UserData.ShopBuyRefreshRemainTime;
				Player.Pause(false);
				game.Run("wait 1");
				Assert.Equal("Complete", cookSpot.ActionType);
				Assert.Equal(0, cookSpot.RemainTime);
				Assert.True(userService.UserData.ShopBuyRefreshRemainTime < shopRefresh - cookTime);
			}
		}
	}
}
