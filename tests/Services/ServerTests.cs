using System;
using System.IO;
using Melsatra.MailService;
using QUARENEX.Services;
using Tests.Support;
using Xunit;

namespace Tests.Services
{
	[Collection("Game")]
	public class ServerTests
	{
		[Fact]
		public void AnEventOnTheServerScheduleBecomesTheUsersEvent()
		{
			using (var game = new GameServices())
			{
				long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				Directory.CreateDirectory(Path.Combine(game.Folder, "server"));
				File.WriteAllText(Path.Combine(game.Folder, "server", "events.json"), "[{\"EventId\":1,\"AvailVersion\":\"\",\"StartBuyTime\":" + (now - 60) + ",\"EndTime\":" + (now + 3600) + "}]");

				game.UserService.UpdateServerEvent();
				for (int i = 0; i < 10; i++)
					game.UserService.UpdateGameProgress(0.2f);

				Assert.Equal(1, game.UserService.UserData.ServerEventId);
				Assert.InRange(game.UserService.UserData.EventRemainTime, 3590, 3600);
			}
		}
	}
}
