using System;
using System.IO;
using Melsatra;
using Melsatra.SocialPlatformService;
using QUARENEX.Services;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Views
{
	// The save panel that FBConnectPanelView opens when Facebook already holds a save, and the
	// restore panel behind it.
	[Collection("Game")]
	public class FacebookPanelTests : IDisposable
	{
		readonly GameServices _game = new GameServices();
		readonly MainSceneViews _scene = new MainSceneViews();
		readonly QUARENEXFacebookService _facebook = new QUARENEXFacebookService();

		public FacebookPanelTests()
		{
			FacebookService.SaveFolder = Path.Combine(_game.Folder, "facebook");
			SC.RegisterSingleton(new CloudService());
			SC.RegisterSingleton(_facebook);
			_facebook.Init(new GameObject("FacebookService").AddComponent<FacebookService>(), null);
			_facebook.Login(null);
			_facebook.SaveData(null);
		}

		public void Dispose()
		{
			_scene.Dispose();
			_game.Dispose();
		}

		FBSaveDataInfo FacebookSave()
		{
			FBSaveDataInfo info = null;
			_facebook.GetData((success, data) => info = data);
			return info;
		}

		[Fact]
		public void SavingUploadsThisGameOverThePendingFacebookSave()
		{
			var userData = _game.UserService.UserData;
			_game.UserService.EarnCoin(500);
			var info = FacebookSave();
			// FBConnectPanelView marks a found save as pending, which SaveData alone refuses.
			_facebook.HasSaveToRestore = true;

			var panel = _scene.ViewManager.FBSavePanelView;
			panel.Show(true);
			panel.Init(info);
			Assert.Equal(info.Coin.ShortenNumberText(), panel.FBCoinText.text);
			Assert.Equal(userData.UserCoin.ShortenNumberText(), panel.CoinText.text);

			panel.OnSaveButtonClick();
			Assert.Equal(userData.UserCoin, FacebookSave().Coin);
			Assert.True(panel.ResultContainer.activeSelf);
		}

		[Fact]
		public void RestoringBringsBackTheFacebookSave()
		{
			int savedCoin = _game.UserService.UserData.UserCoin;
			_game.UserService.EarnCoin(500);

			var savePanel = _scene.ViewManager.FBSavePanelView;
			savePanel.Show(true);
			savePanel.Init(FacebookSave());
			savePanel.OnRestoreButtonClick();
			var restorePanel = _scene.ViewManager.FBRestorePanelView;
			Assert.False(savePanel.IsShowing());
			Assert.True(restorePanel.IsShowing());
			Assert.Equal(savedCoin.ShortenNumberText(), restorePanel.CoinText.text);

			restorePanel.OnRestoreButtonClick();
			// MainScene reloads: the old scene's objects are gone.
			Player.Frame();
			Assert.True(restorePanel == null);
			Assert.DoesNotContain(_scene.Log, line => line.Contains("Exception"));

			using (var restarted = new GameServices(_game.Folder))
				Assert.Equal(savedCoin, restarted.UserService.UserData.UserCoin);
		}
	}
}
