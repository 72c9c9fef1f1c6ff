using Melsatra;
using QUARENEX.Managers;
using QUARENEX.Services;
using QUARENEX.Views;
using Tests.Jobs;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Views
{
	// The chef on the kitchen map, made by MapView.Init on the scene's waypoints: he rests at the
	// stand spot, walks to the check spot of a busy station, and back.
	[Collection("Game")]
	public class PlayerViewTests
	{
		[Fact]
		public void TheChefWalksToABusyStationAndBack()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				var mapView = SC.Resolve<ViewManager>().MapView;
				// The scene's check spots and stations 3 units apart, left of the stand spot.
				for (int i = 1; i < mapView.PlayerSpotList.Count; i++)
					mapView.PlayerSpotList[i].position = new Vector3(-3 * i, 0, 0);
				var chef = mapView.PlayerView;
				Assert.Equal(userService.GetUserCustomizationSpot("PlayerHead"), chef.PlayerHead);
				Assert.Equal(0f, chef.transform.position.x);

				// Busy: a cook that has more than 10 s left. At the end of his rest (at most 2 s)
				// he walks the 3 units at 1.5 a second, rests 2 s there and walks back.
				var cookSpot = KitchenTests.Cook(userService, 1);
				Assert.True(cookSpot.RemainTime > 10);
				for (int i = 0; i < 21 && chef.transform.position.x == 0f; i++)
					game.Run("wait 0.1");
				Assert.True(chef.transform.position.x < 0f);
				game.Run("wait 2");
				Assert.Equal(-3f * cookSpot.Spot, chef.transform.position.x, 3);
				game.Run("wait 1.8");
				Assert.Equal(-3f * cookSpot.Spot, chef.transform.position.x, 3);
				game.Run("wait 2.3");
				Assert.Equal(0f, chef.transform.position.x, 3);
			}
		}
	}
}
