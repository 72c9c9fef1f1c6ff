using System;
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using QUARENEX.Managers;
using QUARENEX.Views;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Views
{
	// The storage panel opened through the ViewManager as the HUD's ingredient button opens it,
	// with the ViewManager on a scene object whose panels the scene fill supplies (inactive).
	[Collection("Game")]
	public class IngredientPanelTests : IDisposable
	{
		readonly GameServices _game = new GameServices();
		readonly ViewManager _viewManager;
		readonly List<string> _log = new List<string>();

		public IngredientPanelTests()
		{
			Player.StartsInactive = type => typeof(BasePanelView).IsAssignableFrom(type);
			Player.Logged += _log.Add;
			ViewManager viewManager = null;
			UpdateManager updateManager = null;
			Player.RegisterScene("MainScene", () =>
			{
				viewManager = new GameObject("ViewManager").AddComponent<ViewManager>();
				updateManager = new GameObject("UpdateManager").AddComponent<UpdateManager>();
			});
			Player.LoadScene("MainScene");
			_viewManager = viewManager;
			// Registered as ProjectRoot registers them; the update manager's timer is not needed here.
			SC.RegisterSingleton(updateManager);
			SC.RegisterSingleton(_viewManager);
		}

		public void Dispose()
		{
			Player.StartsInactive = null;
			Player.Logged -= _log.Add;
			_game.Dispose();
		}

		[Fact]
		public void ListsThePlayersIngredientsWithTheirQuantities()
		{
			var userService = _game.UserService;
			var userIngredients = userService.UserIngredientList;
			var first = userIngredients[0];
			var second = userIngredients[1];
			userService.EarnIngredient(first.IngredientId, 7);
			userService.SpendIngredient(second.IngredientId, second.Quantity);

			_viewManager.IngredientPanelView.Show();
			_viewManager.IngredientPanelView.Init();
			Player.Frame();

			var elements = Player.FindAll<IngredientElementView>().ToList();
			Assert.Equal(userIngredients.Count, elements.Count);
			foreach (var userIngredient in userIngredients)
			{
				var element = elements.Single(x => x.UserIngredient == userIngredient);
				Assert.Equal(userIngredient.Quantity.ToString(), element.QuantityText.text);
				Assert.Equal(userIngredient.Quantity > 0, element.gameObject.activeSelf);
			}
			Assert.Equal(string.Format("Storage {0}/{1}", userService.GetTotalIngredientQuantity(), userService.UserData.CurrentInventoryLevel.Count),
				_viewManager.IngredientPanelView.CapacityText.text);

			// A quantity that changes while the panel is open shows at once; at zero its element hides.
			userService.SpendIngredient(first.IngredientId, first.Quantity);
			userService.EarnIngredient(second.IngredientId, 3);
			Assert.False(elements.Single(x => x.UserIngredient == first).gameObject.activeSelf);
			var secondElement = elements.Single(x => x.UserIngredient == second);
			Assert.True(secondElement.gameObject.activeSelf);
			Assert.Equal("3", secondElement.QuantityText.text);
			Assert.DoesNotContain(_log, line => line.Contains("Exception"));
		}
	}
}
