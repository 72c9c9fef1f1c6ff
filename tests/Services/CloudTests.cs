using System.IO;
using QUARENEX.Services;
using Melsatra.iCloudService;
using Tests.Support;
using Xunit;

namespace Tests.Services
{
	[Collection("Game")]
	public class CloudTests
	{
		[Fact]
		public void ARestoreGivesBackTheUploadedSave()
		{
			using (var game = new GameServices())
			{
				iCloudService.CloudFolder = Path.Combine(game.Folder, "cloud");
				var cloudService = new CloudService();
				game.UserService.EarnCoin(123);
				int coins = game.UserService.UserData.UserCoin;
				game.Quit();
				string userFile = Path.Combine(game.Folder, "user.gamedata");
				byte[] uploaded = File.ReadAllBytes(userFile);
				bool? saved = null;
				cloudService.Init();
				cloudService.UploadDatabaseToCloud(result => saved = result);
				Assert.True(saved);

				File.Delete(userFile);
				iCloudStoreData data = null;
				cloudService.GetDatabaseFromCloud(result => data = result);
				cloudService.RestoreDatabaseFromCloud(data, "user.gamedata");

				Assert.Equal(uploaded, File.ReadAllBytes(userFile));
				using (var restarted = new GameServices(game.Folder))
					Assert.Equal(coins, restarted.UserService.UserData.UserCoin);
			}
		}
	}
}
