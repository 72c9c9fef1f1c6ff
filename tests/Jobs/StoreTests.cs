using Melsatra;
using QUARENEX.Services;
using Tests.Support;
using static Tests.Support.HostRun;
using Xunit;

namespace Tests.Jobs
{
	[Collection("Game")]
	public class StoreTests
	{
		// J28: a product for gems grants its reward; a real-money one ends unpaid, and a paid one
		// grants its reward.
		[Fact]
		public void J28_AStoreProductGrantsItsRewardOncePaid()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				var userData = userService.UserData;
				int gem = userData.UserGem, coin = userData.UserCoin;
				game.Run("HUDView.OnStoreProductButtonClick", "wait 1");
				// The third product: 2000 coins for 20 gems.
				Assert.Contains("RewardAmount1: 2000", game.Run("StoreProductElementView[2].OnBuyButtonClick", "show EarnPanelView"));
				Assert.Equal(gem - 20, userData.UserGem);
				Assert.Equal(coin + 2000, userData.UserCoin);

				// The first: 100 gems for real money.
				Assert.Contains("did not go through", game.Run("EarnPanelView.OnCloseButtonClick", "StoreProductElementView[0].OnBuyButtonClick", "show AlertPanelView"));
				Assert.Equal(gem - 20, userData.UserGem);
				game.Run("AlertPanelView.OnCloseButtonClick", "StoreProductElementView[0].OnBuyButtonClick");
				CompletePurchase("quarenex_gem_1");
				Assert.Contains("RewardAmount1: 100", game.Run("wait 1", "show EarnPanelView"));
				Assert.Equal(gem + 80, userData.UserGem);
				Assert.Equal(1, userService.GetUserStoreProduct(1).PurchaseCount);
			}
		}

		// J29: a gem spend short of gems offers gem products, which end unpaid until paid.
		[Fact]
		public void J29_ShortOfGemsTheGemProductsAreOffered()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userData = SC.Resolve<UserService>().UserData;
				SC.Resolve<UserService>().SpendGem(userData.UserGem - 10);
				game.Run("HUDView.OnStoreProductButtonClick", "wait 1", "StoreProductElementView[3].OnBuyButtonClick");
				Assert.Contains("GemAmountText: 100", game.Run("show NotEnoughGemPanelView"));
				Assert.Contains("did not go through", game.Run("NotEnoughGemElementView.OnBuyButtonClick", "show AlertPanelView"));
				Assert.Equal(10, userData.UserGem);

				game.Run("AlertPanelView.OnCloseButtonClick", "NotEnoughGemElementView.OnBuyButtonClick");
				CompletePurchase("quarenex_gem_1");
				game.Run("wait 1");
				Assert.Equal(110, userData.UserGem);
				Assert.Throws<System.InvalidOperationException>(() => game.Run("show NotEnoughGemPanelView"));
			}
		}

		// J30: the starter pack ends unpaid; paid, it grants its rewards once and goes to cooldown.
		[Fact]
		public void J30_AStarterPackGrantsItsRewardsOnceAndCoolsDown()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				int gem = userService.UserData.UserGem;
				game.Run("HUDView.OnStarterPackButtonClick");
				Assert.Contains("did not go through", game.Run("StarterPackPanelView.OnBuyButtonClick", "show AlertPanelView"));
				Assert.Equal("Active", userService.UserStarterPack.ActionType);

				game.Run("AlertPanelView.OnCloseButtonClick", "StarterPackPanelView.OnBuyButtonClick");
				CompletePurchase("quarenex_starter_pack_1");
				// A second payment for the same pack grants nothing more.
				CompletePurchase("quarenex_starter_pack_1");
				game.Run("wait 1");
				Assert.Equal(gem + 50, userService.UserData.UserGem);
				Assert.Equal("Cooldown", userService.UserStarterPack.ActionType);
				Assert.True(userService.GetUserCustomization(402).IsUnlocked);
				Assert.Throws<System.InvalidOperationException>(() => game.Run("show StarterPackPanelView"));
			}
		}

		// J31: the pass panel's packs end unpaid and a restore answers as the billing stand-in does.
		[Fact]
		public void J31_ThePassPacksEndUnpaidAndARestoreAnswers()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				game.Run("HUDView.OnPassIAPPanelButtonClick");
				Assert.Contains("did not go through", game.Run("PassIAPElementView[0].OnBuyButtonClick", "show AlertPanelView"));
				Assert.Contains("Nothing to restore", game.Run("AlertPanelView.OnCloseButtonClick", "PassIAPPanelView.OnRestoreButtonClick", "show AlertPanelView"));
			}
		}
	}
}
