using System;
using System.IO;
using Melsatra;
using QUARENEX.Managers;
using QUARENEX.Services;
using Tests.Support;
using Xunit;

namespace Tests.Views
{
	// The save panel that FBConnectPanelView opens when Facebook already holds a save, and the
	// restore panel behind it.
	[Collection("Game")]
	public class FacebookPanelTests : IDisposable
	{
		readonly HostRun _game = new HostRun();
		readonly QUARENEXFacebookService _facebook;
		readonly UserService _userService;
		readonly ViewManager _viewManager;

		public FacebookPanelTests()
		{
			_game.StartAsNewPlayer();
			_facebook = SC.Resolve<QUARENEXFacebookService>();
			_userService = SC.Resolve<UserService>();
			_viewManager = SC.Resolve<ViewManager>();
			_facebook.Login(null);
			_facebook.SaveData(null);
		}

		public void Dispose()
		{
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
			var userData = _userService.UserData;
			_userService.EarnCoin(500);
			var info = FacebookSave();
			// FBConnectPanelView marks a found save as pending, which SaveData alone refuses.
			_facebook.HasSaveToRestore = true;

			var panel = _viewManager.FBSavePanelView;
			panel.Show(true);
			panel.Init(info);
			Assert.Equal(info.Coin.ShortenNumberText(), panel.FBCoinText.text);
			Assert.Equal(userData.UserCoin.ShortenNumberText(), panel.CoinText.text);

			panel.OnSaveButtonClick();
			Assert.Equal(userData.UserCoin, FacebookSave().Coin);
			Assert.True(panel.ResultContainer.activeSelf);
		}
	}
}
