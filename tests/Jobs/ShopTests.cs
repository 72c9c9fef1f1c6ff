using System;
using System.Linq;
using Melsatra;
using QUARENEX.Business;
using QUARENEX.Services;
using QUARENEX.Views;
using Tests.Support;
using static Tests.Support.HostRun;
using UnityEngine;
using Xunit;

namespace Tests.Jobs
{
	// Shop, inventory and upgrades, each job from a start past the tutorials, through the taps.
	[Collection("Game")]
	public class ShopTests
	{
		// J09: an offer bought for its price goes into the inventory and the slot is sold, a free one
		// through its free button; with the storage full the inventory-full panel opens instead; when
		// the timer ends the slots get new offers.
		[Fact]
		public void J09_AShopOfferIsBoughtForItsPriceAndTheShopRefreshesWhenItsTimerEnds()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				var slot2 = userService.GetUserShopSlot(2);
				slot2.ShopBuyConfig = userService.GetShopBuyConfig(4);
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
				// A sold slot sells nothing more: its button is disabled.
				Assert.Throws<InvalidOperationException>(() => game.Run(Nth<ShopBuyElementView>(v => v.UserShopSlot == slot) + ".OnBuyButtonClick"));
				Assert.False(Shown<ShopSlotPanelView>());
				// The second slot's offer is free (one meat).
				coins = userService.UserData.UserCoin;
				owned = userService.GetUserIngredient(101).Quantity;
				game.Run(Nth<ShopBuyElementView>(v => v.UserShopSlot == slot2) + ".OnBuyButtonClick", "ShopSlotPanelView.OnBuyButtonClick", "EarnPanelView.OnCloseButtonClick");
				Assert.Equal(coins, userService.UserData.UserCoin);
				Assert.Equal(owned + 1, userService.GetUserIngredient(101).Quantity);
				Assert.True(slot2.Purchased);

				// The half hour to the refresh is cut short; the game's tick runs it out.
				userService.UserData.ShopBuyRefreshRemainTime = 3;
				game.Run("wait 4");
				Assert.False(slot.Purchased);
				Assert.Equal((int)userService.GetGeneralConfig("ShopBuyRefreshTime"), userService.UserData.ShopBuyRefreshRemainTime + 1);
				Assert.True(Player.FindAll<ShopBuyElementView>().Single(v => v.UserShopSlot == slot).IngredientContainer.activeSelf);

				// A full storage: the next offer opens the inventory-full panel and nothing is bought.
				userService.EarnIngredient(offer.IngredientId, userService.UserData.CurrentInventoryLevel.Count - userService.GetTotalIngredientQuantity());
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

		static void Flip(HostRun game, ShopGachaTileView tile)
		{
			game.Run(Nth<ShopGachaTileView>(v => v == tile) + ".OnItemButtonClick");
		}

		// J10: a board takes one energy (not with the storage full); the tiles that hide an ingredient's pattern earn it, a bonus
		// tile its currency; out of steps with items left the retry offers more steps for gems, and
		// then the result screen shows what was found; a restart takes energy for a new board.
		[Fact]
		public void J10_AGachaBoardUsesEnergyAndItsFlippedTilesEarnWhatTheyHide()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				var gacha = userService.GetUserShopGachaByEventId(0);
				int energy = gacha.Energy;
				// With the storage full the board does not open.
				int room = userService.UserData.CurrentInventoryLevel.Count - userService.GetTotalIngredientQuantity();
				userService.EarnIngredient(101, room);
				game.Run("HUDView.OnShopButtonClick", "ShopPanelView.OnNormalGachaButtonClick");
				Assert.True(Shown<IngredientFullPanelView>());
				Assert.False(Shown<ShopGachaPanelView>());
				Assert.Equal(energy, gacha.Energy);
				game.Run("IngredientFullPanelView.OnCloseButtonClick");
				userService.SpendIngredient(101, room);

				game.Run("ShopPanelView.OnNormalGachaButtonClick", "wait 2");
				Assert.Equal(energy - 1, gacha.Energy);

				// Every tile that hides something: a coin tile, both ingredients and both bonuses, five
				// results for the four result rows that the board starts with. They take one step
				// more than a board has; a video retry gives more.
				var tiles = Player.FindAll<ShopGachaTileView>().Where(v => v.gameObject.activeInHierarchy).ToList();
				var ingredients = tiles.Where(v => v.Ingredient != null).GroupBy(v => v.Ingredient).ToList();
				var bonuses = tiles.Where(v => v.BonusItem != null).ToList();
				var coinTile = tiles.First(v => v.BonusCoin > 0);
				Assert.Equal(2, ingredients.Count);
				Assert.Equal(2, bonuses.Count);
				var owned = ingredients.ToDictionary(g => g.Key, g => userService.GetUserIngredient(g.Key.IngredientId).Quantity);
				int gems = userService.UserData.UserGem, coins = userService.UserData.UserCoin + coinTile.BonusCoin;
				var hiding = ingredients.SelectMany(g => g).Concat(bonuses).Prepend(coinTile).ToList();
				int steps = userService.GetShopGachaStep(gacha);
				Assert.Equal(steps + 1, hiding.Count);
				foreach (var tile in hiding.Take(steps))
					Flip(game, tile);
				game.Run("wait 2", "ShopGachaPanelView.OnVideoRetryButtonClick");
				Flip(game, hiding.Last());
				game.Run("wait 2");
				foreach (var g in ingredients)
					Assert.Equal(owned[g.Key] + g.First().IngredientQuantity, userService.GetUserIngredient(g.Key.IngredientId).Quantity);
				Assert.Equal(gems + bonuses.Where(v => v.BonusItem.CurrencyType == "Gem").Sum(v => v.BonusItem.CurrencyAmount), userService.UserData.UserGem);
				Assert.Equal(coins + bonuses.Where(v => v.BonusItem.CurrencyType == "Coin").Sum(v => v.BonusItem.CurrencyAmount), userService.UserData.UserCoin);
				Assert.True(userService.GetUserIngredient(ingredients[0].Key.IngredientId).PatternDiscovered);
				var shown = game.Run("show ShopGachaPanelView");
				Assert.Contains("ResultTitleText: Items found!", shown);
				Assert.Contains("RewardAmountText: x" + ingredients[0].First().IngredientQuantity, shown);

				// A restart: a new board for one more energy; empty tiles only, until the steps run out.
				game.Run("ShopGachaPanelView.OnRestartButtonClick", "wait 2");
				Assert.Equal(energy - 2, gacha.Energy);
				tiles = Player.FindAll<ShopGachaTileView>().Where(v => v.gameObject.activeInHierarchy).ToList();
				var empty = tiles.Where(v => v.Ingredient == null && v.BonusItem == null && v.BonusCoin == 0).ToList();
				foreach (var tile in empty.Take(steps))
					Flip(game, tile);
				game.Run("wait 2");
				// The retry for gems: its steps go on the board; once they are spent too, the results.
				gems = userService.UserData.UserGem;
				game.Run("ShopGachaPanelView.OnGemRetryButtonClick");
				Assert.Equal(gems - gacha.ShopGacha.RetryCurrencyAmount, userService.UserData.UserGem);
				foreach (var tile in empty.Skip(steps).Take(gacha.ShopGacha.RetryStep))
					Flip(game, tile);
				game.Run("wait 3");
				Assert.Contains("ResultTitleText: Nothing found", game.Run("show ShopGachaPanelView"));
				game.Run("ShopGachaPanelView.OnConfirmResultButtonClick", "wait 2");
				Assert.False(Shown<ShopGachaPanelView>());
			}
		}

		// J10: below its top the gacha energy comes back one a refill time while the game runs, up to
		// the top and no further; after a time away it has caught up on the next start.
		[Fact]
		public void J10_GachaEnergyComesBackOverTimeAndWhileAway()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				var gacha = userService.GetUserShopGachaByEventId(0);
				int refill = gacha.ShopGacha.RefillEnergyTime;
				// The energy spent on boards (J10).
				while (gacha.Energy > 0)
					userService.UseShopGachaEnergy(gacha);
				// The ten minutes to the next point, cut short; the game's tick runs them out.
				gacha.EnergyRefreshRemainTime = 3;
				game.Run("HUDView.OnShopButtonClick", "wait 4");
				Assert.Equal(1, gacha.Energy);
				Assert.InRange(gacha.EnergyRefreshRemainTime, refill - 3, refill);
				Assert.Contains("NormalGachaEnergyText: 1/" + gacha.MaxEnergy, game.Run("show ShopPanelView"));
				game.Run("quit");

				// Away for a refill time and 100 s more.
				game.MoveSignOutTimeBack(TimeSpan.FromSeconds(refill + 100));
				game.Start();
				userService = SC.Resolve<UserService>();
				gacha = userService.GetUserShopGachaByEventId(0);
				Assert.Equal(2, gacha.Energy);
				// (The sign-out time is the session's start plus its seconds, which the engine's clock
				// runs faster than this machine's.)
				Assert.InRange(gacha.EnergyRefreshRemainTime, refill - 100 - 10, refill - 100 + 10);

				// The last point, to the top; there the timer stops.
				gacha.EnergyRefreshRemainTime = 3;
				game.Run("wait 6");
				Assert.Equal(gacha.MaxEnergy, gacha.Energy);
				Assert.Equal(refill, gacha.EnergyRefreshRemainTime);
			}
		}

		// J11: with no energy left the refill offer fills it to the top for its gems; short of gems
		// it opens the not-enough-gems panel and spends nothing.
		[Fact]
		public void J11_EnergyIsRefilledForGems()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				var gacha = userService.GetUserShopGachaByEventId(0);
				// The energy spent on boards (J10).
				while (gacha.Energy > 0)
					userService.UseShopGachaEnergy(gacha);
				int price = gacha.ShopGacha.RefillGem;
				userService.SpendGem(userService.UserData.UserGem - (price - 1));
				game.Run("HUDView.OnShopButtonClick");
				Assert.Throws<InvalidOperationException>(() => game.Run("ShopPanelView.OnNormalGachaButtonClick"));

				game.Run("ShopPanelView.OnNormalOpenRefillButtonClick", "wait 1");
				Assert.Contains("RefillEnergyGemText: " + price, game.Run("show ShopPanelView"));
				game.Run("ShopPanelView.OnRefillEnergyButtonClick");
				Assert.True(Shown<NotEnoughGemPanelView>());
				Assert.Equal(0, gacha.Energy);
				Assert.Equal(price - 1, userService.UserData.UserGem);
				game.Run("NotEnoughGemPanelView.OnCloseButtonClick");

				userService.EarnGem(1);
				game.Run("ShopPanelView.OnRefillEnergyButtonClick");
				Assert.Equal(gacha.MaxEnergy, gacha.Energy);
				Assert.Equal(0, userService.UserData.UserGem);
				game.Run("ShopPanelView.OnNormalGachaButtonClick", "wait 2");
				Assert.True(Shown<ShopGachaPanelView>());
			}
		}

		// J12: the storage lists the ingredients with their quantities against its capacity; an
		// upgrade for its cost raises the capacity, greyed while unaffordable, the not-enough-gems
		// panel for a gem price, and none past the last level.
		[Fact]
		public void J12_TheStorageListsTheIngredientsAndIsUpgradedForItsCost()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				var userData = userService.UserData;
				game.Run("HUDView.OnIngredientButtonClick", "wait 1");
				var elements = Player.FindAll<IngredientElementView>().ToList();
				foreach (var ingredient in userService.UserIngredientList)
				{
					var element = elements.Single(v => v.UserIngredient == ingredient);
					Assert.Equal(ingredient.Quantity > 0, element.gameObject.activeSelf);
					Assert.Equal(ingredient.Quantity.ToString(), element.QuantityText.text);
				}
				var shown = game.Run("show IngredientPanelView");
				Assert.Contains("CapacityText: Storage " + userService.GetTotalIngredientQuantity() + "/50", shown);
				Assert.Contains("UpgradeDescriptionText: Upgrade storage to 80", shown);
				// A quantity that changes while the panel is open shows at once; at zero its element hides.
				var first = userService.UserIngredientList.First(x => x.Quantity > 0);
				userService.EarnIngredient(first.IngredientId, 3);
				Assert.Equal(first.Quantity.ToString(), elements.Single(v => v.UserIngredient == first).QuantityText.text);
				userService.SpendIngredient(first.IngredientId, first.Quantity);
				Assert.False(elements.Single(v => v.UserIngredient == first).gameObject.activeSelf);

				// Level 2 costs more coins than the player has: the button is greyed and cannot be tapped.
				var next = userData.NextInventoryLevel;
				game.Run("IngredientPanelView.OnOpenUpgradeContainerButtonClick");
				Assert.Throws<InvalidOperationException>(() => game.Run("IngredientPanelView.OnUpgradeButtonClick"));
				Assert.Equal(1, userData.InventoryLevel);

				userService.EarnCoin(next.UpgradeCurrencyAmount - userData.UserCoin);
				game.Run("IngredientPanelView.OnOpenUpgradeContainerButtonClick", "IngredientPanelView.OnUpgradeButtonClick");
				Assert.Equal(2, userData.InventoryLevel);
				Assert.Equal(0, userData.UserCoin);
				Assert.Contains("CapacityText: Storage " + userService.GetTotalIngredientQuantity() + "/" + next.Count, game.Run("show IngredientPanelView"));

				// Level 3 is for gems: one short opens the not-enough-gems panel.
				next = userData.NextInventoryLevel;
				userService.SpendGem(userData.UserGem - (next.UpgradeCurrencyAmount - 1));
				game.Run("IngredientPanelView.OnOpenUpgradeContainerButtonClick", "IngredientPanelView.OnUpgradeButtonClick");
				Assert.True(Shown<NotEnoughGemPanelView>());
				Assert.Equal(2, userData.InventoryLevel);
				game.Run("NotEnoughGemPanelView.OnCloseButtonClick");
				userService.EarnGem(1);
				game.Run("IngredientPanelView.OnUpgradeButtonClick");
				Assert.Equal(3, userData.InventoryLevel);
				Assert.Equal(0, userData.UserGem);
				Assert.Throws<InvalidOperationException>(() => game.Run("IngredientPanelView.OnOpenUpgradeContainerButtonClick"));
				Assert.Contains("CapacityText: Storage " + userService.GetTotalIngredientQuantity() + "/120 (max)", game.Run("show IngredientPanelView"));
			}
		}

		// J13: a tool above the player's level says at which level it can be bought or comes; at
		// that level it is bought for its price; an event's tool is not for sale.
		[Fact]
		public void J13_AToolIsBoughtForItsPriceOnceThePlayerReachesItsLevel()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				var tool = userService.UserToolDict[102];
				game.Run("HUDView.OnUpgradeButtonClick", "wait 1");
				// The Stock Pot, which no price unlocks, comes with its level.
				var stockPot = userService.UserToolDict[201];
				game.Run(Nth<ToolButtonElementView>(v => v.UserToolSpot.ToolType == "Pot") + ".OnToolButtonClick");
				game.Run(Nth<ToolElementView>(v => v.UserTool == stockPot) + ".OnToolButtonClick");
				Assert.Contains("LockedText: Reach level 2", game.Run("show BuyToolPanelView"));
				Assert.Throws<InvalidOperationException>(() => game.Run("BuyToolPanelView.OnBuyButtonClick"));
				game.Run("BuyToolPanelView.OnCloseButtonClick", Nth<ToolButtonElementView>(v => v.UserToolSpot.ToolType == "Pan") + ".OnToolButtonClick");
				game.Run(Nth<ToolElementView>(v => v.UserTool == tool) + ".OnToolButtonClick");
				Assert.Contains("LockedText: Reach level " + tool.Tool.UnlockDinerLevel, game.Run("show BuyToolPanelView"));
				Assert.Throws<InvalidOperationException>(() => game.Run("BuyToolPanelView.OnBuyButtonClick"));
				game.Run("BuyToolPanelView.OnCloseButtonClick", "ToolPanelView.OnCloseButtonClick");

				// The level the chef challenges lead to (J22, J23), and its price.
				userService.DinerLevelUp();
				userService.EarnCoin(tool.Tool.UnlockRequireAmount - userService.UserData.UserCoin);
				game.Run("HUDView.OnUpgradeButtonClick", "wait 1");
				game.Run(Nth<ToolElementView>(v => v.UserTool == tool) + ".OnToolButtonClick", "BuyToolPanelView.OnBuyButtonClick");
				Assert.True(tool.IsUnlocked);
				Assert.Equal(0, userService.UserData.UserCoin);
				Assert.False(Shown<BuyToolPanelView>());

				// An event's tool is not for sale: its panel says where it comes from.
				var eventTool = userService.UserToolDict[103];
				game.Run(Nth<ToolElementView>(v => v.UserTool == eventTool) + ".OnToolButtonClick");
				Assert.Contains("LockedText: Event reward (Pastry Festival)", game.Run("show BuyToolPanelView"));
				Assert.Throws<InvalidOperationException>(() => game.Run("BuyToolPanelView.OnBuyButtonClick"));
				Assert.False(eventTool.IsUnlocked);
			}
		}

		// Beef and vegetables cooked on that spot with that type of tool, as in J05.
		static void CookBeefAndVegetables(HostRun game, UserCookSpot spot, string toolType)
		{
			game.Run(Nth<CookSpotView>(v => v.UserCookSpot == spot) + ".OnCookSpotClicked", Nth<CookSpotPopoverView>(v => v.UserCookSpot == spot) + ".OnAvailableButtonClick");
			game.Run(Nth<GachaRecipeIngredientElementView>(v => v.UserIngredient.IngredientId == 101) + ".OnSelectIngredientButtonClick");
			game.Run(Nth<GachaRecipeIngredientElementView>(v => v.UserIngredient.IngredientId == 201) + ".OnSelectIngredientButtonClick", "GachaRecipePanelView.OnOpenToolContainerButtonClick");
			game.Run(Nth<GachaRecipeToolElementView>(v => v.UserToolSpot.ToolType == toolType) + ".OnSelectButtonClick", "GachaRecipePanelView.OnCookButtonClick");
		}

		// J14: a skill upgraded for its cost cooks the pan's dishes 10% faster, the restock skill
		// shortens the shop's refresh; a skill above the player's level cannot be tapped.
		[Fact]
		public void J14_APlayerSkillUpgradedForItsCostShortensTheCookOrTheShopRefresh()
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
				CookBeefAndVegetables(game, spot, "Pan");
				Assert.Equal("Cook", spot.ActionType);
				Assert.InRange(spot.RemainTime, 26, 27);

				// The restock skill (level 2) shortens the shop's next refresh (J09).
				userService.DinerLevelUp();
				skill = userService.UserPlayerSkillDict[PlayerSkillId.ShopBuyRefreshTimeBuff];
				userService.EarnCoin(skill.NextPlayerSkillLevel.UpgradeCurrencyAmount);
				userService.UpgradePlayerSkill(skill);
				userService.UserData.ShopBuyRefreshRemainTime = 3;
				game.Run("wait 4");
				Assert.Equal((int)Math.Round(userService.GetGeneralConfig("ShopBuyRefreshTime") * (1 - skill.CurrentPlayerSkillLevel.Amount)),
					userService.UserData.ShopBuyRefreshRemainTime + 1);
			}
		}

		// J15, J16: a booster bought for its gems gives its reward: magic powder, or a buff that counts
		// down on the HUD; with the auto-powder buff a dish cooks with powder and none is spent. A
		// booster above the player's level cannot be bought; short of gems, the not-enough-gems panel.
		[Fact]
		public void J15_J16_BoostersGiveMagicPowderOrABuffThatCountsDownAndTakesEffect()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				var userData = userService.UserData;
				var shown = game.Run("HUDView.OnUpgradeButtonClick", "wait 1", "HUDView.OnBoosterButtonClick", "show BoosterPanelView");
				Assert.Contains("BoosterDescriptionText: Get 5 Magic Powder.\n", shown);
				Assert.Contains("BoosterDescriptionText: Get 1h", shown);
				Assert.Throws<InvalidOperationException>(() => game.Run(Nth<BoosterElementView>(v => v.Booster.BoosterId == 3) + ".OnBuyButtonClick"));

				int gems = userData.UserGem, powder = userData.UserMagicPowder;
				game.Run(Nth<BoosterElementView>(v => v.Booster.BoosterId == 1) + ".OnBuyButtonClick", "BuyBoosterPanelView.OnBuyButtonClick");
				Assert.Equal(gems - 20, userData.UserGem);
				Assert.Equal(powder + 5, userData.UserMagicPowder);
				game.Run("EarnPanelView.OnCloseButtonClick");

				var buff = userService.GetUserBuff(1);
				game.Run(Nth<BoosterElementView>(v => v.Booster.BoosterId == 2) + ".OnBuyButtonClick", "BuyBoosterPanelView.OnBuyButtonClick",
					"EarnPanelView.OnCloseButtonClick", "wait 3");
				Assert.Equal(gems - 50, userData.UserGem);
				Assert.InRange(buff.RemainTime, 3595, 3598);
				Assert.Equal(buff.RemainTime, Player.FindAll<HUDBuffElementView>().Single(v => v.gameObject.activeInHierarchy).UserBuff.RemainTime);

				game.Run(Nth<BoosterElementView>(v => v.Booster.BoosterId == 1) + ".OnBuyButtonClick", "BuyBoosterPanelView.OnBuyButtonClick");
				Assert.True(Shown<NotEnoughGemPanelView>());
				game.Run("NotEnoughGemPanelView.OnCloseButtonClick", "BuyBoosterPanelView.OnCloseButtonClick", "BoosterPanelView.OnCloseButtonClick");

				// Cooked with the buff: with powder, and none spent.
				powder = userData.UserMagicPowder;
				var spot = userService.UserCookSpotList.First(x => x.Spot == 1);
				CookBeefAndVegetables(game, spot, "Pan");
				game.Run("wait 3");
				Assert.Equal("Cook", spot.ActionType);
				Assert.True(spot.WithMagicPowder);
				Assert.Equal(powder, userData.UserMagicPowder);
			}
		}

		// J16: the boosters' other buffs, each counting down on the HUD: while the double-ingredient
		// buff runs a gacha board gives twice the ingredients it shows, and while the speed-up buff
		// runs a dish cooks in half the time; once they end, a dish takes its full time again.
		[Fact]
		public void J16_TheDoubleIngredientAndSpeedUpCookBuffsTakeEffectUntilTheyEnd()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				// The level their boosters need (J22, J23), and the speed-up booster's coins.
				userService.DinerLevelUp();
				userService.DinerLevelUp();
				userService.EarnCoin(2000);
				game.Run("HUDView.OnUpgradeButtonClick", "wait 1", "HUDView.OnBoosterButtonClick");
				foreach (int booster in new[] { 3, 4 })
					game.Run(Nth<BoosterElementView>(v => v.Booster.BoosterId == booster) + ".OnBuyButtonClick", "BuyBoosterPanelView.OnBuyButtonClick", "EarnPanelView.OnCloseButtonClick");
				game.Run("BoosterPanelView.OnCloseButtonClick", "wait 3");
				var doubleIngredient = userService.GetUserBuff(BuffType.DoubleIngredient);
				var speedUpCook = userService.GetUserBuff(BuffType.SpeedUpCook);
				Assert.InRange(doubleIngredient.RemainTime, 3590, 3598);
				Assert.InRange(speedUpCook.RemainTime, 1790, 1798);
				var hud = Player.FindAll<HUDBuffElementView>().Where(v => v.gameObject.activeInHierarchy).OrderBy(v => v.UserBuff.BuffId).ToList();
				Assert.Equal(new[] { doubleIngredient, speedUpCook }, hud.Select(v => v.UserBuff));
				Assert.Equal(new[] { "59m", "29m" }, hud.Select(v => v.BuffRemainText.text.Split(' ')[0]));

				game.Run("HUDView.OnShopButtonClick", "ShopPanelView.OnNormalGachaButtonClick", "wait 2");
				var tiles = Player.FindAll<ShopGachaTileView>().Where(v => v.gameObject.activeInHierarchy && (v.Ingredient != null || v.BonusItem != null)).ToList();
				var ingredients = tiles.Where(v => v.Ingredient != null).GroupBy(v => v.Ingredient).ToDictionary(g => g.First(), g => userService.GetUserIngredient(g.Key.IngredientId).Quantity);
				foreach (var tile in tiles)
					Flip(game, tile);
				foreach (var x in ingredients)
					Assert.Equal(x.Value + 2 * x.Key.IngredientQuantity, userService.GetUserIngredient(x.Key.Ingredient.IngredientId).Quantity);
				game.Run("wait 2", "ShopGachaPanelView.OnConfirmResultButtonClick", "wait 2");

				var spot = userService.UserCookSpotList.First(x => x.Spot == 1);
				CookBeefAndVegetables(game, spot, "Pan");
				Assert.Equal(15, spot.RemainTime);

				// The hours the buffs last, cut short; the game's tick runs them out.
				doubleIngredient.RemainTime = speedUpCook.RemainTime = 3;
				game.Run("wait 4");
				Assert.Equal(0, doubleIngredient.RemainTime);
				Assert.Equal(0, speedUpCook.RemainTime);
				Assert.DoesNotContain(hud, v => v.gameObject.activeInHierarchy);
				// The pan is still busy: in the pot.
				spot = userService.UserCookSpotList.First(x => x.Spot == 2);
				CookBeefAndVegetables(game, spot, "Pot");
				Assert.Equal(60, spot.RemainTime);
			}
		}

		// J17: in the edit menu a tap on a decoration spot lists its decorations; one bought for its
		// price is placed and its bonus applies (a bonsai: one more gacha energy). A tap on the chef
		// opens the looks; a look above the player's level cannot be bought, another is bought and worn.
		[Fact]
		public void J17_ADecorationAndALookAreBoughtAndPlacedAndTheBonusApplies()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				var userData = userService.UserData;
				var gacha = userService.GetUserShopGachaByEventId(0);
				int gems = userData.UserGem, maxEnergy = gacha.MaxEnergy;
				var bonsai = userService.UserCustomizationDict[602];
				game.Run("HUDView.OnEditButtonClick", "wait 1");
				// The edit menu hides the cook spots, so a tap reaches the decorations only.
				Assert.Throws<InvalidOperationException>(() => game.Run("tap CookSpot1"));
				game.Run("tap KitchenDecoration1", "wait 1");
				game.Run(Nth<DecorationElementView>(v => v.UserCustomization == bonsai) + ".OnDecorationButtonClick", "BuyCustomizationPanelView.OnBuyButtonClick");
				Assert.True(bonsai.IsUnlocked);
				Assert.Equal(602, userService.GetUserCustomizationSpot("KitchenDecoration1").CustomizationId);
				Assert.Equal(gems - bonsai.Customization.UnlockCurrencyAmount, userData.UserGem);
				Assert.Equal(maxEnergy + 1, gacha.MaxEnergy);
				game.Run("DecorationPanelView.OnBackButtonClick");

				game.Run("tap EditPlayerAnimator", "wait 1", "PlayerCustomizationPanelView.OnHatButtonClick");
				var hat = userService.UserCustomizationDict[302];
				game.Run(Nth<PlayerCustomizationElementView>(v => v.UserCustomization == hat) + ".OnCustomizationButtonClick");
				Assert.Contains("LockedText: Reach level " + hat.Customization.UnlockDinerLevel, game.Run("show BuyCustomizationPanelView"));
				Assert.Throws<InvalidOperationException>(() => game.Run("BuyCustomizationPanelView.OnBuyButtonClick"));
				game.Run("BuyCustomizationPanelView.OnCloseButtonClick", "PlayerCustomizationPanelView.OnHeadButtonClick");

				var head = userService.UserCustomizationDict.Values.First(x => x.Customization.CustomizationType == "PlayerHead" && x.Customization.UnlockType == "Coin" && !x.IsUnlocked);
				int coins = userData.UserCoin;
				game.Run(Nth<PlayerCustomizationElementView>(v => v.UserCustomization == head) + ".OnCustomizationButtonClick", "BuyCustomizationPanelView.OnBuyButtonClick");
				Assert.True(head.IsUnlocked);
				Assert.Equal(head.CustomizationId, userService.GetUserCustomizationSpot("PlayerHead").CustomizationId);
				Assert.Equal(coins - head.Customization.UnlockCurrencyAmount, userData.UserCoin);
			}
		}

		// J18: the gem box shows while the decorations' passive gems wait and their timer has run out;
		// a tap on it collects them and starts the timer again, and hides it.
		[Fact]
		public void J18_ThePassiveGemBoxIsCollectedByATap()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				var userData = userService.UserData;
				Assert.Throws<InvalidOperationException>(() => game.Run("tap CollectGemAnimator"));

				// The window with passive gems, bought at level 2 (J17, J23).
				userService.DinerLevelUp();
				var window = userService.UserCustomizationDict[502];
				userService.UnlockUserCustomization(window, true);
				int gems = userData.UserGem;
				game.Run("wait 1", "tap CollectGemAnimator", "wait 3");
				Assert.Equal(gems + (int)window.Customization.BonusAmount, userData.UserGem);
				Assert.InRange(userData.PassiveGemRemainTime, 3595, (int)userService.GetGeneralConfig("PassiveGemRefreshTime"));
				Assert.Contains("RewardAmount1: " + (int)window.Customization.BonusAmount, game.Run("show EarnPanelView"));
				Assert.Throws<InvalidOperationException>(() => game.Run("tap CollectGemAnimator"));
			}
		}

		// J19: at level 5 the level-up panel's confirm brings the pet's introduction: fed and petted,
		// it joins the kitchen; once its wait is over it is ready, and a tap on it starts a pet event.
		[Fact]
		public void J19_TheKitchenPetJoinsAtLevelFiveAndATapWhenReadyStartsItsEvent()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				// The chef challenges up to level 5 (J22, J23); the next start shows the level-up.
				while (userService.UserData.DinerLevel < 5)
					userService.DinerLevelUp();
				game.Run("quit");
				game.Start();
				userService = SC.Resolve<UserService>();
				game.Run("wait 12", "DinerLevelUpPanelView.OnConfirmButtonClick", "wait 4");
				game.Run("PetIntroPanelView.OnFeedButtonClick", "wait 8", "PetIntroPanelView.OnMustPetButtonClick", "wait 12");
				Assert.True(Shown<RateUsPanelView>());
				var pet = userService.GetUserCustomizationSpot("KitchenPet");
				Assert.Equal(1701, pet.CustomizationId);
				Assert.True(userService.UserCustomizationDict[1701].IsUnlocked);
				game.Run("RateUsPanelView.OnCloseButtonClick");

				// Before its wait is over the pet only plays; then it is ready for its event.
				game.Run("tap KitchenPet", "wait 2");
				Assert.False(Shown<TriggerEventPanelView>());
				game.Run("wait " + (pet.RemainPetWaitTime + 2));
				Assert.Equal(0, pet.RemainPetWaitTime);
				// With no pet event for its level, a tap opens nothing, leaves no blocker and the pet ready.
				var petEvent = userService.TriggerEventDict.Values.Single(x => x.TriggerEventType == "Pet");
				int endDinerLevel = petEvent.EndDinerLevel;
				petEvent.EndDinerLevel = 4;
				game.Run("tap KitchenPet", "wait 4");
				Assert.False(Shown<TriggerEventPanelView>());
				Assert.False(Player.FindAll<GameOverlayView>().Single().TransitionOverlay.activeSelf);
				petEvent.EndDinerLevel = endDinerLevel;
				game.Run("tap KitchenPet", "wait 4");
				Assert.True(Shown<TriggerEventPanelView>());
			}
		}
	}
}
