using System.IO;
using Melsatra;
using Melsatra.SocialPlatformService;
using QUARENEX.Services;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Services
{
	[Collection("Game")]
	public class FacebookSaveTests
	{
		[Fact]
		public void ASaveKeptOnFacebookIsReadBack()
		{
			using (var game = new GameServices())
			{
				FacebookService.SaveFolder = Path.Combine(game.Folder, "facebook");
				SC.RegisterSingleton(new CloudService());
				var fbService = new QUARENEXFacebookService();
				fbService.Init(new GameObject("FacebookService").AddComponent<FacebookService>(), null);
				fbService.Login(null);
				game.UserService.EarnCoin(77);
				bool? saved = null;
				fbService.SaveData(result => saved = result);
				byte[] file = File.ReadAllBytes(Path.Combine(game.Folder, "user.gamedata"));

				FBSaveDataInfo info = null;
				fbService.GetData((success, data) => info = data);

				Assert.True(saved);
				Assert.Equal(game.UserService.UserData.UserCoin, info.Coin);
				Assert.Equal(file, info.Data.GetFileByKey("cloud_db"));
			}
		}
	}
}
