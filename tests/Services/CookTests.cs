using System.Linq;
using QUARENEX.Business;
using Tests.Support;
using Xunit;

namespace Tests.Services
{
	[Collection("Game")]
	public class CookTests
	{
		// Two owned ingredients and the tool spot that can cook them, as the cook panel offers.
		internal static (Ingredient, Ingredient, UserToolSpot) CookableChoice(QUARENEX.Services.UserService userService)
		{
			var owned = userService.UserIngredientList.Where(x => x.Quantity > 0).Select(x => x.Ingredient).ToList();
			return (from a in owned
					from b in owned
					let spot = userService.GetUserToolSpotList(a, b).FirstOrDefault(x => x.Tool != null)
					where spot != null
					select (a, b, spot)).First();
		}

		[Fact]
		public void CookAtASpotUnlocksOrRatesARecipeAndServingEarnsCoins()
		{
			using (var game = new GameServices())
			{
				var userService = game.UserService;
				var (ingredient1, ingredient2, toolSpot) = CookableChoice(userService);
				int quantity1 = userService.GetUserIngredient(ingredient1.IngredientId).Quantity;
				int quantity2 = userService.GetUserIngredient(ingredient2.IngredientId).Quantity;
				var cookSpot = userService.UserCookSpotList.First(x => x.ActionType == "Idle");

				userService.StartUserCookSpot(cookSpot, toolSpot, ingredient1, ingredient2, false, false);

				Assert.Equal(quantity1 - 1, userService.GetUserIngredient(ingredient1.IngredientId).Quantity);
				Assert.Equal(quantity2 - 1, userService.GetUserIngredient(ingredient2.IngredientId).Quantity);
				Assert.Equal("Cook", cookSpot.ActionType);
				for (int i = 0; i < 100000 && cookSpot.ActionType == "Cook"; i++)
					userService.UpdateGameProgress(0.2f);
				Assert.Equal("Complete", cookSpot.ActionType);

				var results = userService.CollectUserCookSpot(cookSpot);

				Assert.NotEmpty(results);
				Assert.All(results, x => Assert.True(x.UserRecipe.IsUnlocked && (x.IsNew || x.ToFV > x.FromFV || x.EarnGemStep)));
				int coins = userService.UserData.UserCoin;
				int serveCoin = userService.GetRecipeServeCoin(results[0].UserRecipe.RecipeId, results[0].IsShiny);
				userService.ServeUserRecipe(results[0].UserRecipe, results[0].IsShiny);
				Assert.True(serveCoin > 0);
				Assert.Equal(coins + serveCoin, userService.UserData.UserCoin);
			}
		}
	}
}
