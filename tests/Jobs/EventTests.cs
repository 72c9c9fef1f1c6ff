using System;
using System.IO;
using System.Linq;
using Host;
using Melsatra;
using QUARENEX.Services;
using QUARENEX.Views;
using Tests.Support;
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

		// Setup: the dishes of a seat's quest, which cooking gives (J07), set on its slots through
		// UserService.
		static void CookQuestDishes(UserService userService, int seat)
		{
			var recipe = userService.UserRecipeDict.Values.First(x => x.IsUnlocked);
			foreach (var slot in userService.UserEventChallengeRecipeList.Where(x => x.Seat == seat && x.EventChallengeRecipe != null))
				userService.AssignEventChallengeRecipe(slot, recipe, false);
		}

		// J25 and J26: with an event scheduled, the event panel opens on the seats' quests; a
		// completed quest pays its points and coins, and reaching the first reward level opens the
		// reward panel and pays that level's reward. A completed quest has no skip.
		[Fact]
		public void EventQuestsAndRewards()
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
				var panel = game.Run("HUDView.OnEventButtonClick", "wait 3", "show EventPanelView");
				Assert.Contains("EventTitleText: Pastry Festival", panel);
				Assert.Contains("EventProgressText: 0/20", panel);

				CookQuestDishes(userService, 1);
				int seat1 = VisitorTests.IndexOf<EventSeatElementView>(x => x.UserEventSeat.Seat == 1);
				game.Run("EventPanelView.OnCloseButtonClick", "wait 1", "HUDView.OnEventButtonClick", "wait 3");
				Assert.Equal(11, userService.UserEventSeatList.First(x => x.Seat == 1).EventQuestId);
				Assert.Contains("EventChallengeProgressText: 2/2", game.Run("show EventSeatElementView[" + seat1 + "]"));
				Assert.Throws<InvalidOperationException>(() => game.Run("EventSeatElementView[" + seat1 + "].OnSkipButtonClick"));
				int coins = userData.UserCoin;
				game.Run("EventPanelView.OnCompleteButtonClick", "wait 8");
				Assert.Equal(10, userData.UserEventPoint);
				Assert.Equal(coins + 100, userData.UserCoin);

				CookQuestDishes(userService, 2);
				int seat2 = VisitorTests.IndexOf<EventSeatElementView>(x => x.UserEventSeat.Seat == 2);
				game.Run("EventSeatElementView[" + seat2 + "].OnSelectButtonClick", "wait 1", "EventPanelView.OnCompleteButtonClick", "wait 8");
				Assert.Equal(1, userData.CurrentEventRewardLevel);
				Assert.Equal(0, userData.UserEventPoint);
				Assert.Equal(coins + 100 + 100 + 300, userData.UserCoin);
				Assert.Contains("1/3", game.Run("show EventRewardPanelView"));
				game.Run("EventRewardPanelView.OnCloseButtonClick", "wait 1", "EventPanelView.OnCloseButtonClick", "wait 1");
			}
		}

		// J25 with no event in the server's schedule: the event button, locked below level 2,
		// opens no panel but says that no event is running.
		[Fact]
		public void NoEventScheduled()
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
		// event's packs; a purchase ends unpaid, so the pack stays unbought.
		[Fact]
		public void EventPack()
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
				int pack = VisitorTests.IndexOf<EventPackElementView>(x => true);
				game.Run("EventPackElementView[" + pack + "].OnBuyButtonClick", "wait 1");
				Assert.Contains("The purchase did not go through.", game.Run("show AlertPanelView"));
				Assert.True(userService.EventPackConfigList.Where(x => x.EventId == 1).All(x => userService.GetUserStoreProduct(x.StoreProductId).PurchaseCount == 0));
			}
		}
	}
}
