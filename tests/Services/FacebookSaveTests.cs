using System.IO;
using Melsatra;
using QUARENEX.Services;
using Tests.Support;
using Xunit;

namespace Tests.Services
{
	[Collection("Game")]
	public class FacebookSaveTests
	{
		[Fact]
		public void ASaveKeptOnFacebookIsReadBack()
		{
			using (var game = new HostRun())
			{
				game.StartAsNewPlayer();
				var fbService = SC.Resolve<QUARENEXFacebookService>();
				var userService = SC.Resolve<UserService>();
				fbService.Login(null);
				userService.EarnCoin(77);
				bool? saved = null;
				fbService.SaveData(result => saved = result);
				byte[] file = File.ReadAllBytes(Path.Combine(game.Folder, "user.gamedata"));

				FBSaveDataInfo info = null;
				fbService.GetData((success, data) => info = data);

				Assert.True(saved);
				Assert.Equal(userService.UserData.UserCoin, info.Coin);
				Assert.Equal(file, info.Data.GetFileByKey("cloud_db"));
				game.AssertNoException();
			}
		}
	}
}
