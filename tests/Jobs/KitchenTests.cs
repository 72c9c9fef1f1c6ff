using System;
using System.Linq;
using Host;
using Melsatra;
using QUARENEX.Business;
using QUARENEX.Services;
using QUARENEX.Views;
using Tests.Support;
using Xunit;

namespace Tests.Jobs
{
	// The kitchen's jobs, run through the host as a player runs them.
	[Collection("Game")]
	public class KitchenTests
	{
		// Set-up for the jobs that are not the cook itself: a vegetable and grain dish put on the
		// frying pan at a spot, as the cook panel's Cook button does.
		internal static UserCookSpot Cook(UserService userService, int spot)
		{
			var userCookSpot = userService.UserCookSpotList.First(x => x.Spot == spot);
			userService.StartUserCookSpot(userCookSpot, userService.GetUserToolSpot("Pan"), userService.GetIngredient(201), userService.GetIngredient(301), false, false);
			return userCookSpot;
		}

		// J04: the intro tutorial, IntroDialog to FinishDialog, in one start through the taps; it is kept.
		[Fact]
		public void J04_TheIntroTutorialRunsThroughInOneStartAndIsKept()
		{
			using (var game = new HostRun())
			{
				game.StartAsNewPlayer();
				var userService = SC.Resolve<UserService>();
				// The intro; the first dish on the pan (chosen for the player), rushed for free.
				game.Run("TutorialView.OnContinueButtonClick", "wait 3", "TutorialView.OnContinueButtonClick", "wait 3",
					"CookSpotView[0].OnCookSpotClicked", "wait 1", "GachaRecipeIngredientElementView[0].OnSelectIngredientButtonClick",
					"GachaRecipeIngredientElementView[2].OnSelectIngredientButtonClick", "GachaRecipePanelView.OnDirectCookButtonClick", "wait 2",
					"TutorialView.OnContinueButtonClick", "wait 2", "CookSpotPopoverView[3].OnRushGemButtonClick", "wait 3",
					"CookSpotPopoverView[3].OnCollectButtonClick", "wait 15");
				Assert.Equal(50, userService.UserData.UserGem);

				// It meets no goal of the level-2 challenge: served, back in the kitchen the shop's intro goes on.
				Assert.Contains("more\ningredients", game.Run("GachaRecipeResultPanelView.OnServeButtonClick", "wait 3", "show TutorialView"));
				game.Run("TutorialView.OnContinueButtonClick", "wait 2", "HUDView.OnShopButtonClick", "wait 2", "TutorialView.OnContinueButtonClick", "wait 2",
					"ShopPanelView.OnNormalGachaButtonClick", "wait 4", "TutorialView.OnContinueButtonClick", "wait 2", "ShopGachaPanelView.OnCloseGachaGuideButtonClick",
					"wait 2", "ShopGachaPanelView.OnIngredient1ButtonClick", "wait 1", "ShopGachaPanelView.OnClosePatternContainerClick", "wait 3");
				// The hunt's tiles in turn, until its steps (the tutorial adds some) run out.
				for (int i = 0; i < 25; i++)
					game.Run("ShopGachaTileView[" + i + "].OnItemButtonClick", "wait 1");
				game.Run("wait 3", "TutorialView.OnContinueButtonClick", "wait 3", "TutorialView.OnContinueButtonClick", "wait 2",
					"HUDView.OnChefChallengeButtonClick", "wait 3", "TutorialView.OnContinueButtonClick", "wait 2", "quit");
				Assert.True(userService.IsTutorialFinished("FinishDialog"));
				Assert.False(userService.HasTutorialActivated());

				game.Start();
				Assert.True(SC.Resolve<UserService>().IsTutorialFinished("FinishDialog"));
			}
		}

		[Fact]
		public void J05_CookingTakesTheTwoIngredientsAndTheSpotCountsDown()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();

				// A touch on a locked spot (the third opens at level 2) says so.
				game.Run("tap CookSpot3");
				var locked = (CookSpotPopoverView)GameHost.FindView("CookSpotPopoverView[1]");
				Assert.Equal(3, locked.UserCookSpot.Spot);
				Assert.True(locked.LockedContainer.gameObject.activeSelf);
				Assert.Contains("UnlockDinerLevelText: Level 2", game.Run("show CookSpotPopoverView[1]"));

				game.Run("tap CookSpot2", "wait 1");
				var panel = (GachaRecipePanelView)GameHost.FindView("GachaRecipePanelView");
				// The rare meat's tile has none left: it cannot be picked.
				Assert.Equal(0, ((GachaRecipeIngredientElementView)GameHost.FindView("GachaRecipeIngredientElementView[1]")).UserIngredient.Quantity);
				game.Run("GachaRecipeIngredientElementView[1].OnSelectIngredientButtonClick");
				Assert.Null(panel.Ingredient1);

				game.Run("GachaRecipeIngredientElementView[0].OnSelectIngredientButtonClick", "GachaRecipeIngredientElementView[2].OnSelectIngredientButtonClick",
					"GachaRecipePanelView.OnOpenToolContainerButtonClick");
				// Cook is hidden until a tool is chosen.
				Assert.Throws<InvalidOperationException>(() => game.Run("GachaRecipePanelView.OnCookButtonClick"));
				game.Run("GachaRecipeToolElementView[0].OnSelectButtonClick", "GachaRecipePanelView.OnCookButtonClick", "wait 5");

				var spot = userService.UserCookSpotList.First(x => x.Spot == 2);
				Assert.Equal("Cook", spot.ActionType);
				Assert.Equal(101, spot.ToolId);
				Assert.InRange(spot.RemainTime, 24, 26);
				Assert.Equal(2, userService.GetUserIngredient(101).Quantity);
				Assert.Equal(2, userService.GetUserIngredient(201).Quantity);
			}
		}

		[Fact]
		public void J06_TheGemBubbleFinishesACookAtOnceAndShortOfGemsOpensTheNotEnoughGemsPanel()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				var spot1 = Cook(userService, 1);
				var spot2 = Cook(userService, 2);
				int gems = userService.UserData.UserGem;
				int rushGem = spot1.RushGem;

				game.Run("CookSpotView[0].OnCookSpotClicked", "CookSpotPopoverView[3].OnRushGemButtonClick", "wait 2");
				Assert.Equal("Complete", spot1.ActionType);
				Assert.Equal(gems - rushGem, userService.UserData.UserGem);

				// One gem short of the second spot's rush.
				userService.SpendGem(userService.UserData.UserGem - spot2.RushGem + 1);
				game.Run("CookSpotView[1].OnCookSpotClicked", "CookSpotPopoverView[2].OnRushGemButtonClick", "wait 1");
				Assert.Contains("Not enough Gems", game.Run("show NotEnoughGemPanelView"));
				Assert.Equal("Cook", spot2.ActionType);
				Assert.Equal(spot2.RushGem - 1, userService.UserData.UserGem);
			}
		}

		[Fact]
		public void J07_CollectingGivesTheDishAndTheResultPanelServesItForCoins()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				// A diner at the top level, where no chef challenge is left to keep the dish for a goal.
				while (userService.UserData.NextDinerLevel != null)
					userService.DinerLevelUp();
				var spot = Cook(userService, 1);
				game.Run("wait 31");
				Assert.Equal("Complete", spot.ActionType);
				int coins = userService.UserData.UserCoin;

				game.Run("CookSpotView[0].OnCookSpotClicked", "wait 15");
				var recipe = userService.UserRecipeDict.Values.Single(x => x.IsUnlocked);
				Assert.Equal(1, recipe.Rating);
				Assert.Equal(20, recipe.FV);
				Assert.Equal("Idle", spot.ActionType);
				Assert.Contains("New dish!", game.Run("show GachaRecipeResultPanelView"));

				game.Run("GachaRecipeResultPanelView.OnServeButtonClick", "wait 3");
				Assert.Equal(coins + userService.GetRecipeServeCoin(recipe.RecipeId, false), userService.UserData.UserCoin);
				Assert.Throws<InvalidOperationException>(() => game.Run("show GachaRecipeResultPanelView"));

				// A batch shows each dish's own step: the Copper Pan on two rare ingredients gives
				// three dishes, the first two of a pan recipe at 4 stars (50/100), and the first shows
				// its FV up to 90/100 though the second takes the recipe to 5 stars. Setup: the pan,
				// the recipe's stars, three dishes known (past the new player's first dishes), and
				// every other dish out of the cook's pool.
				var copperPan = userService.UserToolDict[102];
				userService.UnlockUserTool(copperPan, true);
				userService.AssignUserTool(copperPan);
				recipe = userService.UserRecipeDict[1005];
				recipe.IsUnlocked = userService.UserRecipeDict[1001].IsUnlocked = userService.UserRecipeDict[1002].IsUnlocked = true;
				recipe.Rating = 4;
				recipe.FV = 200;
				userService.UpdateRecipeRating(recipe);
				foreach (var userRecipe in userService.UserRecipeDict.Values)
					userRecipe.RecipePoolGachaCount = userRecipe == recipe ? 0 : 2;
				userService.StartUserCookSpot(spot, userService.GetUserToolSpot("Pan"), userService.GetIngredient(202), userService.GetIngredient(302), false, false);
				string first = game.Run("wait 31", "CookSpotView[0].OnCookSpotClicked", "wait 3", "GachaRecipeResultPanelView.OnSkipAnimationButtonClick", "show GachaRecipeResultPanelView");
				Assert.Equal(5, recipe.Rating);
				Assert.Contains("TitleText: FV up!", first);
				Assert.Contains("FVGainText: +40 FV", first);
				Assert.Contains("FVProgressText: 90/100", first);
			}
		}

		[Fact]
		public void J08_TheRecipeBookShowsItsPagesAndARecipesDetailAndSellsAHintForGems()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				// A vegetable and grain dish found, and the diner at level 2, whose chef challenge
				// asks for Beef Stir-Fry (1001), not found yet.
				var spot = Cook(userService, 1);
				userService.RushUserCookSpot(spot);
				userService.CollectUserCookSpot(spot);
				userService.DinerLevelUp();
				var found = userService.UserRecipeDict.Values.Single(x => x.IsUnlocked);
				Assert.True(found.IsNew);

				game.Run("HUDView.OnRecipeButtonClick", "wait 1");
				Assert.Contains("RecipeProgressText: 1/7", game.Run("show RecipeIndexPanelView"));
				game.Run("RecipeIndexElementView[0].OnSelectButtonClick", "wait 1");
				Assert.Contains("PageText: 1/1", game.Run("show RecipePanelView"));
				// The pan book lists 1001 to 1007; one not found yet opens no detail.
				Assert.Throws<InvalidOperationException>(() => game.Run("RecipeElementView[0].OnRecipeButtonClick"));
				game.Run("RecipeElementView[" + (found.RecipeId - 1001) + "].OnRecipeButtonClick", "wait 1");
				Assert.Contains("RecipeNameText: " + userService.GetRecipeText("Name", found.RecipeId), game.Run("show RecipeDetailPanelView"));
				Assert.False(found.IsNew);
				game.Run("RecipeDetailPanelView.OnCloseButtonClick", "RecipePanelView.OnBackButtonClick", "RecipeIndexPanelView.OnCloseButtonClick");

				// The challenge's Beef Stir-Fry goal offers its hint for gems.
				int gems = userService.UserData.UserGem;
				game.Run("HUDView.OnChefChallengeButtonClick", "wait 3", "ChefChallengeBubbleView.OnContinueButtonClick", "wait 2",
					"ChefChallengeElementView[1].OnRecipeButtonClick", "wait 1");
				var detail = (RecipeDetailPanelView)GameHost.FindView("RecipeDetailPanelView");
				Assert.True(detail.RushShowHintContainer.activeSelf);
				game.Run("RecipeDetailPanelView.OnShowHintButtonClick", "wait 1");
				Assert.True(userService.GetUserRecipe(1001).ShowHint);
				Assert.True(detail.IngredientContainer.activeSelf);
				Assert.Equal(gems - 10, userService.UserData.UserGem);
			}
		}

		[Fact]
		public void J02_AfterQuittingTheCookSpotsAndTimersCatchUpOnTheNextStart()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				Cook(userService, 1);
				int starterPack = userService.UserStarterPack.ActionRemainTime;
				game.Run("quit");

				// An hour away.
				game.MoveSignOutTimeBack(TimeSpan.FromHours(1));

				game.Start();
				userService = SC.Resolve<UserService>();
				var spot = userService.UserCookSpotList.First(x => x.Spot == 1);
				Assert.Equal("Complete", spot.ActionType);
				Assert.Equal(0, spot.RemainTime);
				// (The starter pack's countdown is saved every 5 s.)
				Assert.InRange(userService.UserStarterPack.ActionRemainTime, starterPack - 3600 - 15, starterPack - 3600 + 5);
			}
		}
	}
}
