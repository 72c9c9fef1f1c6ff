using System;
using System.Linq;
using QUARENEX.Views;
using Tests.Services;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Views
{
	// The chef on the kitchen map, made by MapView.Init as ViewManager.Init makes it, on the scene's
	// waypoints: he rests at the stand spot, walks to the check spot of a busy station, and back.
	[Collection("Game")]
	public class PlayerViewTests : IDisposable
	{
		readonly GameServices _game = new GameServices();
		readonly MainSceneViews _scene = new MainSceneViews();

		public void Dispose()
		{
			_scene.Dispose();
			_game.Dispose();
		}

		static Transform Spot(string name, float x)
		{
			var spot = new GameObject(name).transform;
			spot.position = new Vector3(x, 0, 0);
			return spot;
		}

		[Fact]
		public void TheChefWalksToABusyStationAndBack()
		{
			var userService = _game.UserService;
			var mapView = _scene.ViewManager.MapView;
			mapView.PlayerSpotList.Add(Spot("KitchenStandSpot", 0));
			for (int i = 1; i <= 3; i++)
				mapView.PlayerSpotList.Add(Spot("CheckSpot" + i, -3 * i));
			for (int i = 1; i <= userService.UserCookSpotList.Max(x => x.Spot); i++)
				mapView.CookSpotTransformList.Add(Spot("CookSpot" + i, -3 * i));
			mapView.Init();
			var chef = mapView.PlayerView;
			Assert.Equal(userService.GetUserCustomizationSpot("PlayerHead"), chef.PlayerHead);

			// Busy: a cook that has more than 10 s left.
			var (ingredient1, ingredient2, toolSpot) = CookTests.CookableChoice(userService);
			var cookSpot = userService.UserCookSpotList.First(x => x.ActionType == "Idle");
			userService.StartUserCookSpot(cookSpot, toolSpot, ingredient1, ingredient2, false, false);
			Assert.True(cookSpot.RemainTime > 10);

			// 2 s of rest, then 3 units at 1.5 a second.
			Player.RunSeconds(1.9f);
			Assert.Equal(0f, chef.transform.position.x);
			Player.RunSeconds(2.2f);
			Assert.Equal(-3f * cookSpot.Spot, chef.transform.position.x, 3);
			Player.RunSeconds(4.1f);
			Assert.Equal(0f, chef.transform.position.x, 3);
			Assert.DoesNotContain(_scene.Log, line => line.Contains("Exception"));
		}
	}
}
