using System.Linq;
using QUARENEX.Services;
using Tests.Support;
using Xunit;

namespace Tests.Services
{
	[Collection("Game")]
	public class IAPTests
	{
		[Fact]
		public void APurchaseEndsUnpaidAndARestoreAnswersFalse()
		{
			using (var game = new GameServices())
			{
				var iapService = new IAPService();
				iapService.Init(game.UserService);
				string sku = game.UserService.StoreProductList.First(x => x.PurchaseType == "IAP").Sku;
				string failed = null;
				bool paid = false;
				iapService.AddPurchaseSuccessAction((productId, transactionId, receipt) => paid = true);
				iapService.AddPurchaseFailAction((productId, reason) => failed = productId);
				int gems = game.UserService.UserData.UserGem;

				iapService.Purchase(sku);
				bool? restored = null;
				iapService.Restore(result => restored = result);

				Assert.Equal(sku, failed);
				Assert.False(paid);
				Assert.Equal(gems, game.UserService.UserData.UserGem);
				Assert.False(restored);
			}
		}
	}
}
