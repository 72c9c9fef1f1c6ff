using System.Linq;
using Host;
using Melsatra;
using QUARENEX.Services;
using QUARENEX.Views;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Views
{
	// The storage panel opened by the HUD's ingredient button.
	[Collection("Game")]
	public class IngredientPanelTests
	{
		[Fact]
		public void ListsThePlayersIngredientsWithTheirQuantities()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				var userIngredients = userService.UserIngredientList;
				var first = userIngredients[0];
				var second = userIngredients[1];
				userService.EarnIngredient(first.IngredientId, 7);
				userService.SpendIngredient(second.IngredientId, second.Quantity);

				game.Run("HUDView.OnIngredientButtonClick", "wait 1");
				var panel = (IngredientPanelView)GameHost.FindView("IngredientPanelView");
				var elements = Player.FindAll<IngredientElementView>().ToList();
				Assert.Equal(userIngredients.Count, elements.Count);
				foreach (var userIngredient in userIngredients)
				{
					var element = elements.Single(x => x.UserIngredient == userIngredient);
					Assert.Equal(userIngredient.Quantity.ToString(), element.QuantityText.text);
					Assert.Equal(userIngredient.Quantity > 0, element.gameObject.activeSelf);
				}
				Assert.Equal(string.Format("Storage {0}/{1}", userService.GetTotalIngredientQuantity(), userService.UserData.CurrentInventoryLevel.Count),
					panel.CapacityText.text);

				// A quantity that changes while the panel is open shows at once; at zero its element hides.
				userService.SpendIngredient(first.IngredientId, first.Quantity);
				userService.EarnIngredient(second.IngredientId, 3);
				Assert.False(elements.Single(x => x.UserIngredient == first).gameObject.activeSelf);
				var secondElement = elements.Single(x => x.UserIngredient == second);
				Assert.True(secondElement.gameObject.activeSelf);
				Assert.Equal("3", secondElement.QuantityText.text);
			}
		}
	}
}
