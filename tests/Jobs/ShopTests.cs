using System;
using System.Linq;
using Melsatra;
using QUARENEX.Business;
using QUARENEX.Services;
using QUARENEX.Views;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Jobs
{
	// Shop, inventory and upgrades, each job from a start past the tutorials, through the taps.
	[Collection("Game")]
	public class ShopTests
	{
		// "View[i]" for the active view of that class that pick chooses, as the host counts them.
		static string Nth<T>(Func<T, bool> pick) where T : MonoBehaviour
		{
			int i = Player.FindAll<MonoBehaviour>().OfType<T>().Where(v => v.GetType() == typeof(T) && v.gameObject.activeInHierarchy).ToList().FindIndex(v => pick(v));
			Assert.True(i >= 0, "no such " + typeof(T).Name);
			return typeof(T).Name + "[" + i + "]";
		}

		static bool Shown<T>() where T : MonoBehaviour
		{
			return Player.FindAll<T>().Any(v => v.gameObject.activeInHierarchy);
		}

		// J09: an offer bought for its price goes into the inventory and the slot is sold; with the
		// storage full the inventory-full panel opens instead; when the timer ends the slots get new offers.
		[Fact]
		public void J09_AShopOfferIsBoughtForItsPriceAndTheShopRefreshesWhenItsTimerEnds()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				game.Run("HUDView.OnShopButtonClick");
				var slot = userService.GetUserShopSlot(1);
				var offer = slot.ShopBuyConfig;
				int coins = userService.UserData.UserCoin, owned = userService.GetUserIngredient(offer.IngredientId).Quantity;
				game.Run(Nth<ShopBuyElementView>(v => v.UserShopSlot == slot) + ".OnBuyButtonClick", "ShopSlotPanelView.OnBuyButtonClick");

				Assert.Equal(coins - offer.UnlockRequireAmount, userService.UserData.UserCoin);
				Assert.Equal(owned + offer.Quantity, userService.GetUserIngredient(offer.IngredientId).Quantity);
				Assert.True(slot.Purchased);
				Assert.Contains("RewardAmount1: " + offer.Quantity, game.Run("show EarnPanelView"));
				game.Run("EarnPanelView.OnCloseButtonClick");

				// The half hour to the refresh is cut short; the game's tick runs it out.
				userService.UserData.ShopBuyRefreshRemainTime = 3;
				game.Run("wait 4");
				Assert.False(slot.Purchased);
				Assert.Equal((int)userService.GetGeneralConfig("ShopBuyRefreshTime"), userService.UserData.ShopBuyRefreshRemainTime + 1);
				Assert.True(Player.FindAll<ShopBuyElementView>().Single(v => v.UserShopSlot == slot).IngredientContainer.activeSelf);

				// A full storage: the next offer opens the inventory-full panel and nothing is bought.
				userService.EarnIngredient(offer.IngredientId, userService.UserData.CurrentInventoryLevel.Count - userService.GetTotalIngredientQuantity());
				var slot2 = userService.GetUserShopSlot(2);
				coins = userService.UserData.UserCoin;
				game.Run(Nth<ShopBuyElementView>(v => v.UserShopSlot == slot2) + ".OnBuyButtonClick");
				Assert.True(Shown<IngredientFullPanelView>());
				Assert.False(Shown<ShopSlotPanelView>());
				Assert.False(slot2.Purchased);
				Assert.Equal(coins, userService.UserData.UserCoin);
				// Its confirm takes the player from the shop to the storage.
				game.Run("IngredientFullPanelView.OnConfirmButtonClick");
				Assert.True(Shown<IngredientPanelView>());
				Assert.False(Shown<ShopPanelView>());
			}
		}

		// J14: a skill upgraded for its cost cooks the pan's dishes 10% faster; a skill above the
		// player's level cannot be tapped.
		[Fact]
		public void J14_APlayerSkillUpgradedForItsCostShortensTheCookTime()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				game.Run("HUDView.OnUpgradeButtonClick", "wait 1", "HUDView.OnPlayerSkillButtonClick");
				Assert.Throws<InvalidOperationException>(() => game.Run(
					Nth<PlayerSkillElementView>(v => v.UserPlayerSkill.PlayerSkillId == PlayerSkillId.PotReduceTime) + ".OnPlayerSkillButtonClick"));

				var skill = userService.UserPlayerSkillDict[PlayerSkillId.PanReduceTime];
				int coins = userService.UserData.UserCoin, cost = skill.NextPlayerSkillLevel.UpgradeCurrencyAmount;
				game.Run(Nth<PlayerSkillElementView>(v => v.UserPlayerSkill == skill) + ".OnPlayerSkillButtonClick",
					"PlayerSkillPanelView.OnUpgradeButtonClick", "PlayerSkillPanelView.OnCloseButtonClick");
				Assert.Equal(1, skill.Level);
				Assert.Equal(coins - cost, userService.UserData.UserCoin);

				// Beef and vegetables in the pan: 30 s less 10%.
				var spot = userService.UserCookSpotList.First(x => x.Spot == 1);
				game.Run(Nth<CookSpotView>(v => v.UserCookSpot == spot) + ".OnCookSpotClicked", Nth<CookSpotPopoverView>(v => v.UserCookSpot == spot) + ".OnAvailableButtonClick");
				game.Run(Nth<GachaRecipeIngredientElementView>(v => v.UserIngredient.IngredientId == 101) + ".OnSelectIngredientButtonClick");
				game.Run(Nth<GachaRecipeIngredientElementView>(v => v.UserIngredient.IngredientId == 201) + ".OnSelectIngredientButtonClick",
					"GachaRecipePanelView.OnOpenToolContainerButtonClick", "GachaRecipeToolElementView[0].OnSelectButtonClick",
					"GachaRecipePanelView.OnCookButtonClick");
				Assert.Equal("Cook", spot.ActionType);
				Assert.InRange(spot.RemainTime, 26, 27);
			}
		}
	}
}
