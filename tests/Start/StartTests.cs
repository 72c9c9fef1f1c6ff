/*
 * Covers a first start and a second start in the same data folder. On the first start, loading
 * completes, the create-player panel refuses a blank name, then takes a real one and opens the
 * tutorial. After quit, the second start skips the panel and keeps the saved name and diner level.
 */
using System;
using QUARENEX.Services;
using Melsatra;
using Tests.Support;
using Xunit;

namespace Tests.Start
{
	[Collection("Game")]
	public class StartTests
	{
		[Fact]
		public void J01_J03_AFirstStartCreatesThePlayerAndASecondGoesOnWithTheSave()
		{
			using (var game = new HostRun())
			{
				game.Start();
				Assert.Contains("complete loading!", game.Output);
				// The name set here is only spaces, which the panel must treat as empty.
				game.Run("CreatePlayerPanelView.OnFemaleButtonClick", "CreatePlayerPanelView.OnNextButtonClick",
					"set CreatePlayerPanelView.PlayerNameText   ", "CreatePlayerPanelView.OnInputFieldUpdated");
				// An empty name is refused: its confirm button is not shown.
				Assert.Throws<InvalidOperationException>(() => game.Run("CreatePlayerPanelView.OnConfirmNameButtonClick"));

				game.Run("set CreatePlayerPanelView.PlayerNameText Alice", "CreatePlayerPanelView.OnInputFieldUpdated",
					"CreatePlayerPanelView.OnConfirmNameButtonClick", "CreatePlayerPanelView.OnConfirmPlayerButtonClick", "wait 2");
				Assert.Contains("Welcome to", game.Run("show TutorialView"));
				Assert.Equal("Alice", SC.Resolve<UserService>().UserData.Name);
				game.Run("quit");

				// This start reuses the same HostRun Folder, so it loads the save written before
				// the quit.
				game.Start();
				Assert.Throws<InvalidOperationException>(() => game.Run("show CreatePlayerPanelView"));
				Assert.Equal("Alice", SC.Resolve<UserService>().UserData.Name);
				Assert.Contains("DinerLevelText: 1", game.Run("show HUDView"));
			}
		}
	}
}
