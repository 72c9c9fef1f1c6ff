using System;
using System.IO;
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
	public class EventTests
	{
		// Puts event 1 in the server stand-in's schedule: started an hour ago, ending in three days.
		static void ScheduleEvent(HostRun game)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			Directory.CreateDirectory(Path.Combine(game.Folder, "server"));
			File.WriteAllText(Path.Combine(game.Folder, "server", "events.json"),
				"[{\"EventId\":1,\"AvailVersion\":\"\",\"StartBuyTime\":" + (now - 3600) + ",\"EndTime\":" + (now + 3 * 86400) + "}]");
		}

		// Cooks through the taps, for each slot of the seat's quest, a dish that fills it: the slot's
		// event dish, or a dish of its tag and tool. Setup: the ingredients, and every other dish
		// come out of the cook's pool its most (RecipePoolMaxGachaCount) times since the pool was
		// last refilled, so the cook gives that dish.
		static void CookQuestDishes(HostRun game, UserService userService, int seat)
		{
			foreach (var slot in userService.UserEventChallengeRecipeList.Where(x => x.Seat == seat && x.EventChallengeRecipe != null).ToList())
			{
				var recipe = slot.Recipe ?? userService.UserRecipeDict.Values.First(x => x.Recipe.UnlockDinerLevel <= userService.UserData.DinerLevel && x.Recipe.ToolType == slot.ToolType && x.TagList.Any(t => t.TagId == slot.TagId)).Recipe;
				foreach (var userRecipe in userService.UserRecipeDict.Values)
					userRecipe.RecipePoolGachaCount = userRecipe.RecipeId == recipe.RecipeId ? 0 : 2;
				// Ingredient groups 1 to 3: meat and vegetable, meat and grain, vegetable and grain.
				var pair = new[] { new[] { 101, 201 }, new[] { 101, 301 }, new[] { 201, 301 } }[recipe.IngredientGroup - 1];
				userService.EarnIngredient(pair[0], 1);
				userService.EarnIngredient(pair[1], 1);
				VisitorTests.Cook(game, pair[0], pair[1], recipe.ToolType);
				Assert.True(slot.Completed);
				Assert.Equal(recipe.RecipeId, slot.RecipeId);
			}
		}

		// J25 and J26: with an event scheduled, the event panel opens on the seats' quests, the
		// first time with the event's guide; the dishes cooked for them fill their slots; a
		// completed quest pays its points and coins, and reaching the first reward level opens the
		// reward panel and pays that level's reward. A completed quest has no skip.
		[Fact]
		public void J25_J26_EventQuestsPayPointsAndTheRewardLevels()
		{
			using (var game = new HostRun())
			{
				ScheduleEvent(game);
				game.StartPastTutorials();
				// The event's time left is its end less the server's time.
				Assert.InRange(SC.Resolve<UserService>().UserData.EventRemainTime, 3 * 86400 - 60, 3 * 86400);
				var userService = VisitorTests.CookAndReachLevel2(new[] { 101, 201 }, new[] { 101, 301 }, new[] { 201, 301 });
				var userData = userService.UserData;
				Assert.Equal(1, userData.ServerEventId);
				// The first panel opened shows the event guide with the event's dishes.
				userService.UserTutorialDict["EventGuidePanel"].ActionType = "None";
				var panel = game.Run("HUDView.OnEventButtonClick", "wait 3", "show EventPanelView");
				var eventPanel = (EventPanelView)GameHost.FindView("EventPanelView");
				Assert.True(eventPanel.EventGuideContent.activeInHierarchy);
				Assert.All(eventPanel.EventGuideRecipeIconList, icon => Assert.NotNull(icon.sprite));
				Assert.True(userService.IsTutorialFinished("EventGuidePanel"));
				game.Run("EventPanelView.OnCloseEventGuideButtonClick");
				Assert.Contains("EventTitleText: Pastry Festival", panel);
				Assert.Contains("EventProgressText: 0/20", panel);
				Assert.Equal(11, userService.UserEventSeatList.First(x => x.Seat == 1).EventQuestId);

				// Setup: the level's chef challenge already met, so the cooked dishes go to the quests.
				foreach (var challenge in userService.UserChefChallengeRecipeList)
					challenge.Completed = true;
				game.Run("EventPanelView.OnCloseButtonClick", "wait 1");
				CookQuestDishes(game, userService, 1);
				CookQuestDishes(game, userService, 2);
				game.Run("HUDView.OnEventButtonClick", "wait 3");
				string seat1 = Nth<EventSeatElementView>(x => x.UserEventSeat.Seat == 1);
				Assert.Contains("EventChallengeProgressText: 2/2", game.Run("show " + seat1));
				Assert.Throws<InvalidOperationException>(() => game.Run(seat1 + ".OnSkipButtonClick"));
				int coins = userData.UserCoin;
				game.Run("EventPanelView.OnCompleteButtonClick", "wait 8");
				Assert.Equal(10, userData.UserEventPoint);
				// The complete effect does not go on playing on the cards of the quests still to do.
				int effects = 0;
				foreach (var card in UnityEngine.Player.FindAll<EventChallengeElementView>())
					card.CompleteEffect.SkeletonAnimation.AnimationState.Complete += entry => effects += entry.animation.Name == "TransitionIn" ? 1 : 0;
				game.Run("wait 2");
				Assert.Equal(0, effects);
				// A goal whose quest names no tool holds the tool picked for it, and its detail says so.
				var anyTool = userService.UserEventChallengeRecipeList.First(x => x.Seat == 1 && x.Slot == 3);
				Assert.Equal("", anyTool.EventChallengeRecipe.ToolType);
				game.Run(Nth<EventChallengeElementView>(x => x.UserEventChallengeRecipe == anyTool) + ".OnRecipeButtonClick");
				Assert.Contains("dish with the " + anyTool.ToolType, game.Run("show ChefChallengeRecipeDetailPanelView"));
				game.Run("ChefChallengeRecipeDetailPanelView.OnCloseButtonClick");
				Assert.Equal(coins + 100, userData.UserCoin);

				string seat2 = Nth<EventSeatElementView>(x => x.UserEventSeat.Seat == 2);
				game.Run(seat2 + ".OnSelectButtonClick", "wait 1", "EventPanelView.OnCompleteButtonClick", "wait 8");
				Assert.Equal(1, userData.CurrentEventRewardLevel);
				Assert.Equal(0, userData.UserEventPoint);
				Assert.Equal(coins + 100 + 100 + 300, userData.UserCoin);
				Assert.Contains("1/3", game.Run("show EventRewardPanelView"));
				game.Run("EventRewardPanelView.OnCloseButtonClick", "wait 1", "EventPanelView.OnCloseButtonClick", "wait 1");

				// A seat's quests follow its sequence and start it over after its last step: seat
				// 1's second quest is followed by its first, and then by its second again.
				var seat = userService.GetUserEventSeat(1);
				Assert.Equal(12, seat.EventQuestId);
				userService.CompleteEventQuest(seat);
				Assert.Equal(11, seat.EventQuestId);
				userService.CompleteEventQuest(seat);
				Assert.Equal(12, seat.EventQuestId);
			}
		}

		// J10 and J11 for the event's gacha: the shop shows it only with the event running (from
		// level 2, which brings the Pot it needs); a board takes the event's energy and the tiles
		// that hide something earn it; its energy is refilled for gems.
		[Fact]
		public void J10_J11_TheEventGachaRunsOnTheEventsEnergy()
		{
			using (var game = new HostRun())
			{
				ScheduleEvent(game);
				game.StartPastTutorials();
				game.Run("HUDView.OnShopButtonClick");
				Assert.False(((ShopPanelView)GameHost.FindView("ShopPanelView")).EventGachaContainer.activeSelf);
				game.Run("ShopPanelView.OnCloseButtonClick", "wait 1");
				var userService = VisitorTests.CookAndReachLevel2(new[] { 101, 201 });
				var gacha = userService.GetUserShopGachaByEventId(1);
				int normalEnergy = userService.GetUserShopGachaByEventId(0).Energy;
				Assert.Contains("EventGachaEnergyText: 3/3", game.Run("HUDView.OnShopButtonClick", "show ShopPanelView"));
				game.Run("ShopPanelView.OnEventGachaButtonClick", "wait 2");
				Assert.Equal(2, gacha.Energy);
				Assert.Equal(normalEnergy, userService.GetUserShopGachaByEventId(0).Energy);

				var tiles = UnityEngine.Player.FindAll<ShopGachaTileView>().Where(v => v.gameObject.activeInHierarchy).ToList();
				var found = tiles.Where(v => v.Ingredient != null || v.BonusItem != null).ToList();
				int meat = userService.GetUserIngredient(101).Quantity, vegetable = userService.GetUserIngredient(201).Quantity, gems = userService.UserData.UserGem;
				foreach (var tile in found)
					game.Run("ShopGachaTileView[" + tiles.IndexOf(tile) + "].OnItemButtonClick");
				game.Run("wait 2");
				Assert.Equal(meat + 3, userService.GetUserIngredient(101).Quantity);
				Assert.Equal(vegetable + 3, userService.GetUserIngredient(201).Quantity);
				Assert.Equal(gems + 3, userService.UserData.UserGem);
				game.Run("ShopGachaPanelView.OnConfirmResultButtonClick", "wait 2");

				// Setup: the event's energy spent on boards.
				while (gacha.Energy > 0)
					userService.UseShopGachaEnergy(gacha);
				gems = userService.UserData.UserGem;
				game.Run("HUDView.OnShopButtonClick");
				Assert.Throws<InvalidOperationException>(() => game.Run("ShopPanelView.OnEventGachaButtonClick"));
				game.Run("ShopPanelView.OnEventOpenRefillButtonClick", "wait 1", "ShopPanelView.OnRefillEnergyButtonClick");
				Assert.Equal(gacha.MaxEnergy, gacha.Energy);
				Assert.Equal(gems - gacha.ShopGacha.RefillGem, userService.UserData.UserGem);
			}
		}

		// J25 with no event in the server's schedule: the event button, locked below level 2,
		// opens no panel but says that no event is running.
		[Fact]
		public void J25_WithNoEventScheduledTheEventButtonSaysSo()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				Assert.Contains("its button is disabled", Assert.Throws<InvalidOperationException>(() => game.Run("HUDView.OnEventButtonClick")).Message);
				VisitorTests.CookAndReachLevel2(new[] { 101, 201 });
				game.Run("wait 1", "HUDView.OnEventButtonClick", "wait 1");
				Assert.Contains("No event is running now.", game.Run("show AlertPanelView"));
				Assert.Throws<InvalidOperationException>(() => game.Run("show EventPanelView"));
				Assert.Equal(0, SC.Resolve<UserService>().UserData.ServerEventId);
			}
		}

		// J27: once the starter packs have run out, a start with an event running offers the
		// event's packs; a purchase ends unpaid, so the pack stays unbought, until one is paid.
		[Fact]
		public void J27_TheEventPackIsOfferedAfterTheStarterPacks()
		{
			using (var game = new HostRun())
			{
				ScheduleEvent(game);
				game.StartPastTutorials();
				// Setup: level 2, where events open, and the two starter packs' offers (two days
				// each) run out.
				var userService = VisitorTests.CookAndReachLevel2(new[] { 101, 201 });
				userService.TimeoutUserStarterPack(true);
				userService.TimeoutUserStarterPack(true);
				game.Run("quit");

				game.Start();
				userService = SC.Resolve<UserService>();
				Assert.Equal(1, userService.UserData.EventPackEventId);
				Assert.Contains("StoreProductNameText: Event Pack 657", game.Run("HUDView.OnEventPackButtonClick", "wait 1", "show EventPackPanelView"));
				string pack = Nth<EventPackElementView>(x => true);
				game.Run(pack + ".OnBuyButtonClick", "wait 1");
				Assert.Contains("The purchase did not go through.", game.Run("show AlertPanelView"));
				Assert.True(userService.EventPackConfigList.Where(x => x.EventId == 1).All(x => userService.GetUserStoreProduct(x.StoreProductId).PurchaseCount == 0));

				// Paid, its gems, coins and buff are shown in the reward grid.
				game.Run("AlertPanelView.OnCloseButtonClick", pack + ".OnBuyButtonClick");
				CompletePurchase("quarenex_event_pack_657");
				Assert.Contains("RewardType3: Buff", game.Run("wait 1", "show EarnPanelView"));
				Assert.True(UnityEngine.Player.FindAll<EarnPanelView>().Single().RewardGrid.activeSelf);
			}
		}
	}
}
