using System;
using System.Linq;
using Host;
using Melsatra;
using QUARENEX.Services;
using QUARENEX.Views;
using Tests.Support;
using static Tests.Support.HostRun;
using Xunit;

namespace Tests.Jobs
{
	[Collection("Game")]
	public class VisitorTests
	{
		// Setup for the jobs that a diner of level 2 offers: the player's first dishes, one for each
		// pair of ingredients, and the level, through UserService (cooking and the chef challenge
		// are run through the taps in ChefChallenge).
		internal static UserService CookAndReachLevel2(params int[][] pairs)
		{
			var userService = SC.Resolve<UserService>();
			foreach (var pair in pairs)
			{
				var cookSpot = userService.UserCookSpotList.First(x => x.ActionType == "Idle" && x.CookSpot.UnlockDinerLevel <= userService.UserData.DinerLevel);
				var toolSpot = userService.GetUserToolSpot("Pan");
				userService.UpdateUserToolSpot(toolSpot);
				userService.StartUserCookSpot(cookSpot, toolSpot, userService.GetUserIngredient(pair[0]).Ingredient, userService.GetUserIngredient(pair[1]).Ingredient, false, false);
				userService.RushUserCookSpot(cookSpot);
				userService.CollectUserCookSpot(cookSpot);
			}
			userService.DinerLevelUp();
			userService.CollectDinerLevelReward();
			return userService;
		}

		// J20: an NPC arrives after its timer; the event's Yes is paid and its option rewards.
		[Fact]
		public void J20_AVisitorsEventPaysItsOptionsRewards()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = CookAndReachLevel2(new[] { 101, 201 }, new[] { 101, 301 });
				var userData = userService.UserData;
				game.Run("wait 100");
				Assert.Null(userData.CurrentNpc);
				game.Run("wait 25");
				Assert.NotNull(userData.CurrentNpc);

				// The visitor is made NPC 1, whose event asks for 100 coins, and the player is left
				// 50: its Yes cannot be tapped, No sends the visitor away.
				userService.ForceUpdateCurrentNpc(1);
				userService.SpendCurrency("Coin", userData.UserCoin - 50);
				game.Run("HUDView.OnNpcButtonClick", "wait 5");
				Assert.Contains("its button is disabled", Assert.Throws<InvalidOperationException>(() => game.Run("TriggerEventPanelView.OnYesButtonClick")).Message);
				game.Run("TriggerEventPanelView.OnNoButtonClick", "wait 10", "TriggerEventPanelView.OnConfirmButtonClick", "wait 2");
				Assert.Null(userData.CurrentNpc);
				Assert.Equal(50, userData.UserCoin);

				userService.EarnCoin(950);
				userService.ForceUpdateCurrentNpc(1);
				game.Run("HUDView.OnNpcButtonClick", "wait 5", "TriggerEventPanelView.OnYesButtonClick");
				Assert.Equal(900, userData.UserCoin);
				Assert.Equal(1, userService.GetUserTriggerEvent(1).TriggerCount);
				int fv = userService.UserRecipeDict.Values.Sum(x => x.FV);
				game.Run("wait 10", "TriggerEventPanelView.OnConfirmButtonClick", "wait 2");
				// Yes1 raises a cooked recipe's flavour by 10, Yes2 pays 300 coins.
				if (userService.UserRecipeDict.Values.Sum(x => x.FV) > fv)
				{
					Assert.Equal(fv + 10, userService.UserRecipeDict.Values.Sum(x => x.FV));
					game.Run("wait 3", "GachaRecipeResultPanelView.OnSkipAnimationButtonClick", "GachaRecipeResultPanelView.OnServeButtonClick", "wait 2");
				}
				else
				{
					Assert.Contains("EarnAmountText: 300", game.Run("show TriggerEventResultPanelView"));
					game.Run("TriggerEventResultPanelView.OnCollectButtonClick", "wait 2");
					Assert.Equal(1200, userData.UserCoin);
				}
				Assert.Null(userData.CurrentNpc);
				Assert.True(GameHost.FindView("HUDView").gameObject.activeSelf);

				// Mia's slower cooking (event 6's Yes1, 30 s) holds up the dish that cooks, not a
				// finished dish, an idle spot or a locked one.
				var spots = userService.UserCookSpotList.OrderBy(x => x.Spot).ToList();
				KitchenTests.Cook(userService, 1);
				KitchenTests.Cook(userService, 2);
				userService.RushUserCookSpot(spots[0]);
				int remain = spots[1].RemainTime;
				userService.ApplyTriggerEventOption(userService.GetTriggerEventOption("Yes1", 6));
				Assert.Equal(new[] { 0, remain + 30, 0, 0 }, spots.Select(x => x.RemainTime));
			}
		}

		// What the game overlay shows under that object name.
		static string Overlay(HostRun game, string name)
		{
			return game.Run("show GameOverlayView").Split('\n').First(x => x.StartsWith(name + ": ")).Substring(name.Length + 2).Trim();
		}

		// J21: NPC 1 asks a quiz of one question (its two tags); the right dish earns the match and
		// the bonus reward.
		[Fact]
		public void J21_AFoodQuizIsAnsweredWithADish()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = CookAndReachLevel2(new[] { 101, 201 }, new[] { 101, 301 }, new[] { 201, 301 });
				var userData = userService.UserData;
				// The visitor is NPC 1, the one with a quiz; a roll picks the quiz or the NPC's
				// trigger event, which the player turns down until the quiz comes.
				for (int i = 0; i < 30; i++)
				{
					userService.ForceUpdateCurrentNpc(1);
					game.Run("HUDView.OnNpcButtonClick", "wait 5");
					if (Shown<FoodQuizPanelView>())
						break;
					game.Run("TriggerEventPanelView.OnNoButtonClick", "wait 10", "TriggerEventPanelView.OnConfirmButtonClick", "wait 2");
				}
				Assert.True(Shown<FoodQuizPanelView>());
				Assert.Null(userData.CurrentNpc);
				game.Run("FoodQuizPanelView.OnTag1ButtonClick");
				string tag1 = Overlay(game, "TagNameText");
				game.Run("FoodQuizPanelView.OnTag1ButtonClick", "FoodQuizPanelView.OnTag2ButtonClick");
				string tag2 = Overlay(game, "TagNameText");
				game.Run("FoodQuizPanelView.OnTag2ButtonClick");
				var tags = userService.TagDict.Keys.Where(x => userService.GetOtherText("TagName", x) == tag1 || userService.GetOtherText("TagName", x) == tag2).ToList();
				int right = Enumerable.Range(1, 3).First(choice =>
				{
					game.Run("FoodQuizPanelView.OnChoice" + choice + "InfoButtonClick");
					string name = Overlay(game, "RecipeNameText");
					game.Run("FoodQuizPanelView.OnChoice" + choice + "InfoButtonClick");
					var recipe = userService.UserRecipeDict.Values.First(x => userService.GetRecipeText("Name", x.RecipeId) == name);
					return tags.All(t => recipe.TagList.Any(x => x.TagId == t));
				});

				// A second choice tapped while the answer plays is not taken.
				int coins = userData.UserCoin;
				game.Run("FoodQuizPanelView.OnChoice" + right + "ButtonClick", "FoodQuizPanelView.OnChoice" + (right % 3 + 1) + "ButtonClick",
					"wait 20", "FoodQuizResultPanelView.OnConfirmButtonClick", "wait 1");
				Assert.Equal(coins + 50 + 100, userData.UserCoin);
				Assert.Equal(1, userService.UserStats.WinFoodQuizCount);
			}
		}

		// Cooks a pair of ingredients at a free cook spot with the tool (the Pan unless named),
		// through the taps, and confirms the dish.
		internal static void Cook(HostRun game, int ingredient1, int ingredient2, string tool = "Pan")
		{
			var userService = SC.Resolve<UserService>();
			string spot = Nth<CookSpotView>(x => x.UserCookSpot.ActionType == "Idle" && x.UserCookSpot.CookSpot.UnlockDinerLevel <= userService.UserData.DinerLevel);
			game.Run(spot + ".OnCookSpotClicked", "wait 1");
			game.Run(Nth<GachaRecipeIngredientElementView>(x => x.UserIngredient.IngredientId == ingredient1) + ".OnSelectIngredientButtonClick",
				Nth<GachaRecipeIngredientElementView>(x => x.UserIngredient.IngredientId == ingredient2) + ".OnSelectIngredientButtonClick",
				"GachaRecipePanelView.OnOpenToolContainerButtonClick");
			game.Run(Nth<GachaRecipeToolElementView>(x => x.UserToolSpot != null && x.UserToolSpot.ToolType == tool) + ".OnSelectButtonClick",
				"GachaRecipePanelView.OnCookButtonClick", tool == "Pan" ? "wait 35" : "wait 65", spot + ".OnCookSpotClicked", "wait 3",
				"GachaRecipeResultPanelView.OnSkipAnimationButtonClick", "GachaRecipeResultPanelView.OnConfirmButtonClick", "wait 3");
		}

		// J24: cooking a dish counts for the CookDish achievement; its collect pays the reward and
		// sets the next level's target, counted from 0 again; an achievement not reached has no
		// collect.
		[Fact]
		public void J24_ACookedDishCountsForItsAchievementWhoseCollectPaysAndSetsTheNextTarget()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				var cookDish = userService.UserAchievementList.First(x => x.AchievementType == "CookDish");
				Assert.Equal(0, cookDish.Amount);
				Cook(game, 101, 301);
				Assert.Equal(1, cookDish.Amount);

				game.Run("ChefChallengePanelView.OnCloseButtonClick", "wait 1", "HUDView.OnAchievementButtonClick", "wait 1");
				string element = Nth<AchievementElementView>(x => x.UserAchievement == cookDish);
				Assert.Contains("ProgressText: 1/1", game.Run("show " + element));
				string shiny = Nth<AchievementElementView>(x => x.UserAchievement.AchievementType == "ShinyDish");
				Assert.Throws<InvalidOperationException>(() => game.Run(shiny + ".OnCollectButtonClick"));

				int coins = userService.UserData.UserCoin;
				game.Run(element + ".OnCollectButtonClick");
				Assert.Equal(coins + 100, userService.UserData.UserCoin);
				Assert.Equal(1, cookDish.Level);
				Assert.Equal(5, cookDish.Achievement.Amount);
				Assert.Contains("ProgressText: 0/5", game.Run("show " + element));
				Assert.Throws<InvalidOperationException>(() => game.Run(element + ".OnCollectButtonClick"));
			}
		}

		// J22 and J23: the level 2 challenge's slots are filled by its two new dishes (America and
		// Flour & Grain) and a 2-star dish; completing it raises the diner level, shows the level-up
		// panel with the new content, and its confirm pays the reward and introduces the new NPC,
		// Claire, a tap on whom opens an event at once (her video event waits for its timer).
		[Fact]
		public void J22_J23_TheChallengesDishesRaiseTheLevelAndATapOnItsNewVisitorOpensAnEvent()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				// Meat and flour: the two new dishes of that pair, then one of them again (a third flour).
				userService.EarnIngredient(301, 1);
				Cook(game, 101, 301);
				Assert.Contains("ChefChallengeProgressText: 1/3", game.Run("show HUDView"));
				// Its goals unmet, the challenge cannot be completed.
				Assert.Throws<InvalidOperationException>(() => game.Run("ChefChallengePanelView.OnCompleteButtonClick"));
				game.Run("ChefChallengePanelView.OnCloseButtonClick", "wait 1");
				Cook(game, 101, 301);
				game.Run("ChefChallengePanelView.OnCloseButtonClick", "wait 1");
				Cook(game, 101, 301);
				Assert.True(userService.CanCompleteChefChallenge());
				// A completed challenge cannot be put aside.
				Assert.Throws<InvalidOperationException>(() => game.Run("ChefChallengePanelView.OnCloseButtonClick"));

				game.Run("wait 3", "ChefChallengePanelView.OnCompleteButtonClick", "wait 2", "ChefChallengeTransitionOverlayView.OnSkipButtonClick", "wait 12");
				Assert.Equal(2, userService.UserData.DinerLevel);
				var levelUp = game.Run("show DinerLevelUpPanelView");
				Assert.Contains("RewardAmountText: 1000", levelUp);
				Assert.Contains("UnlockText: Pot", levelUp);
				int coins = userService.UserData.UserCoin, gems = userService.UserData.UserGem;
				game.Run("DinerLevelUpPanelView.OnConfirmButtonClick", "wait 3");
				Assert.Equal(coins + 1000, userService.UserData.UserCoin);
				Assert.Equal(gems + 10, userService.UserData.UserGem);
				Assert.True(userService.GetUserTool(201).IsUnlocked);
				// NPC 2, new at this level, is introduced and waits in the diner.
				game.Run("wait 10", "NpcIntroPanelView.OnConfirmButtonClick", "wait 2");
				Assert.Equal(2, userService.UserData.CurrentNpcId);
				Assert.Contains("ChefChallengeProgressText: 0/4", game.Run("show HUDView"));
				Assert.Contains("TitleText: Claire", game.Run("HUDView.OnNpcButtonClick", "wait 5", "show TriggerEventPanelView"));
			}
		}
	}
}
