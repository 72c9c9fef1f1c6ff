using System;
using System.IO;
using System.Linq;
using Host;
using Melsatra;
using QUARENEX.Services;
using QUARENEX.Views;
using Tests.Support;
using Xunit;

namespace Tests.Jobs
{
	[Collection("Game")]
	public class OutsideServicesTests
	{
		// A new install on the same device: the data folder loses all but the folders of the
		// device cloud and the Facebook saves.
		static void Reinstall(HostRun game)
		{
			foreach (var file in Directory.GetFiles(game.Folder))
				File.Delete(file);
		}

		// J32: the shop's video offer, the gacha's video retry and a trigger event asking for a
		// video grant their rewards once the ad has played.
		[Fact]
		public void J32_RewardedVideosGrantTheirRewardsOnceWatched()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				// The gacha: its eight steps run out with items left, and a video adds three.
				game.Run("HUDView.OnShopButtonClick", "wait 1", "ShopPanelView.OnNormalGachaButtonClick", "wait 3");
				for (int i = 0; i < 8; i++)
					game.Run("ShopGachaTileView[" + i * 3 + "].OnItemButtonClick", "wait 1");
				Assert.Contains("AttemptCountText: 3", game.Run("wait 3", "ShopGachaPanelView.OnVideoRetryButtonClick", "show ShopGachaPanelView"));
				Assert.True(userService.UserData.VideoRetryRecoverTime > 0);
				// One video until it recovers.
				Assert.Throws<InvalidOperationException>(() => game.Run("ShopGachaPanelView.OnVideoRetryButtonClick"));

				// The shop's fourth slot (diner level 3) offers flour for a video, one draw in three.
				game.Run("ShopGachaPanelView.OnCloseButtonClick", "wait 1", "HUDView.OnOptionButtonClick", "wait 1",
					"OptionPanelView.OnForceNextDinerLevelButtonClick", "OptionPanelView.OnForceNextDinerLevelButtonClick");
				var slot = userService.UserShopSlotList.First(x => x.Slot == 4);
				for (int i = 0; i < 50 && slot.ShopBuyConfig.UnlockType != "Video"; i++)
					game.Run("OptionPanelView.OnRefreshShopButtonClick");
				int flour = userService.GetUserIngredient(301).Quantity;
				game.Run("OptionPanelView.OnCloseButtonClick", "HUDView.OnShopButtonClick", "wait 1", "ShopBuyElementView[3].OnBuyButtonClick");
				// Neither its buy nor its free button is shown.
				Assert.Throws<InvalidOperationException>(() => game.Run("ShopSlotPanelView.OnBuyButtonClick"));
				game.Run("ShopSlotPanelView.OnVideoButtonClick", "wait 1");
				Assert.Equal(flour + 3, userService.GetUserIngredient(301).Quantity);
				// The sound, lowered while the ad played, is back.
				Assert.Equal(1f, SC.Resolve<QUARENEX.Managers.SoundManager>().MusicVolume);

				// Claire's show (trigger event 2) asks for a video; either outcome is a reward. While no
				// ad can be had, Yes opens the no-ads panel and counts no video watched.
				int gem = userService.UserData.UserGem, powder = userService.UserData.UserMagicPowder;
				// Setup: the videos above are not counted, so the achievement is short of its target.
				var watchVideo = userService.UserAchievementList.First(x => x.AchievementType == "WatchVideo");
				watchVideo.Amount = 0;
				var ads = SC.Resolve<Melsatra.AdsService.IAdsService>();
				SC.RegisterSingleton<Melsatra.AdsService.IAdsService>(null);
				game.Run("EarnPanelView.OnCloseButtonClick", "ShopPanelView.OnCloseButtonClick", "wait 1", "HUDView.OnOptionButtonClick", "wait 1",
					"OptionPanelView.OnToggleTriggerEventIdButtonClick", "OptionPanelView.OnTriggerEventButtonClick", "wait 5",
					"TriggerEventPanelView.OnYesButtonClick", "NoAdsPanelView.OnConfirmButtonClick", "wait 1");
				Assert.Equal(0, watchVideo.Amount);
				SC.RegisterSingleton(ads);
				game.Run("TriggerEventPanelView.OnYesButtonClick", "wait 12", "TriggerEventPanelView.OnConfirmButtonClick", "wait 2", "TriggerEventResultPanelView.OnCollectButtonClick", "wait 3");
				Assert.True(userService.UserData.UserGem == gem + 5 || userService.UserData.UserMagicPowder == powder + 1);
				Assert.Equal(1, watchVideo.Amount);
			}
		}

		// J33: a mail in the server's mailbox and a refund are listed; collecting grants them,
		// and a collected mail does not come back.
		[Fact]
		public void J33_ServerMailAndARefundAreCollectedOnce()
		{
			using (var game = new HostRun())
			{
				Directory.CreateDirectory(Path.Combine(game.Folder, "server"));
				File.WriteAllText(Path.Combine(game.Folder, "server", "mail.json"), "[{\"MailId\":7,\"Title\":\"Gift\",\"Message\":\"Thanks for playing\",\"RewardList\":[{\"RewardType\":\"gem\",\"RewardValue\":30}]}]");
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				var userData = userService.UserData;
				// A refund: the wall bought for 1000 coins, then the starter pack that holds it paid.
				userService.EarnCoin(1000);
				userService.UnlockUserCustomization(userService.GetUserCustomization(402));
				HostRun.CompletePurchase("quarenex_starter_pack_1");
				int coin = userData.UserCoin, gem = userData.UserGem;

				string list = game.Run("wait 1", "HUDView.OnOptionButtonClick", "wait 1", "OptionPanelView.OnServeMailButtonClick", "wait 1", "show ServerMailPanelView");
				Assert.Contains("MailCountText: 2 / 30", list);
				Assert.Contains("MailTitleText: Gift", list);
				game.Run("ServerMailElementView[1].OnRewardButtonClick", "EarnPanelView.OnCloseButtonClick", "ServerMailElementView[0].OnRewardButtonClick");
				Assert.Equal(gem + 30, userData.UserGem);
				Assert.Equal(coin + 1000, userData.UserCoin);
				Assert.Contains("MailCountText: 0 / 30", game.Run("show ServerMailPanelView"));
				Assert.False(userData.HasUserRefund);

				game.Run("quit");
				game.Start();
				Assert.False(SC.Resolve<UserService>().UserData.HasServerMail);
			}
		}

		// J34: connect to Facebook, save on a pause; log out from the settings, connect again and
		// save over the Facebook save; claim an invite reward; on a new install connect again and
		// restore the Facebook save, which a connect whose fetch failed left alone.
		[Fact]
		public void J34_AFacebookSaveIsMadeSavedOverAndRestoredOnANewInstall()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				game.Run("HUDView.OnOptionButtonClick", "wait 1", "OptionPanelView.OnSettingButtonClick", "SettingPanelView.OnFacebookConnectButtonClick",
					"FBConnectPanelView.OnConnectButtonClick", "wait 1", "FBConnectPanelView.OnConfirmButtonClick");
				Assert.Contains("FacebookConnectText: Connected", game.Run("show SettingPanelView"));
				SC.Resolve<UserService>().EarnCoin(777);
				int coin = SC.Resolve<UserService>().UserData.UserCoin;
				game.Run("SettingPanelView.OnCloseButtonClick", "pause");

				// Logged out and in again, the save found is kept over by this game's.
				game.Run("OptionPanelView.OnSettingButtonClick", "SettingPanelView.OnFacebookConnectButtonClick");
				Assert.Contains("FacebookConnectText: Not connected", game.Run("show SettingPanelView"));
				SC.Resolve<UserService>().EarnCoin(100);
				Assert.Contains("FBCoinText: " + coin, game.Run("SettingPanelView.OnFacebookConnectButtonClick", "FBConnectPanelView.OnConnectButtonClick", "wait 1",
					"FBConnectPanelView.OnConfirmButtonClick", "show FBSavePanelView"));
				coin += 100;
				Assert.Contains("ResultText: Facebook save success!", game.Run("FBSavePanelView.OnSaveButtonClick", "show FBSavePanelView"));
				game.Run("FBSavePanelView.OnConfirmButtonClick", "SettingPanelView.OnCloseButtonClick");
				FBSaveDataInfo save = null;
				SC.Resolve<QUARENEXFacebookService>().GetData((success, data) => save = data);
				Assert.Equal(coin, save.Coin);

				// No friend ever accepts here; the cheat grid adds accepted invites.
				game.Run("OptionPanelView.OnFBInviteButtonClick", "FBInviteRewardPanelView.OnInviteButtonClick", "OptionPanelView.OnAddFBInviteCountButtonClick");
				int gem = SC.Resolve<UserService>().UserData.UserGem;
				Assert.Contains("RewardAmount1: 20", game.Run("FBInviteRewardElementView[0].OnClaimButtonClick", "show EarnPanelView"));
				Assert.Throws<InvalidOperationException>(() => game.Run("FBInviteRewardElementView[0].OnClaimButtonClick"));
				Assert.Equal(gem + 20, SC.Resolve<UserService>().UserData.UserGem);
				game.Run("quit");

				Reinstall(game);
				game.Start(enableCheat: true);
				// A connect whose fetch fails (the save held where it cannot be read) keeps the next
				// pause from saving the fresh game over that save.
				using (new FileStream(Path.Combine(game.Folder, "facebook", "local_player.json"), FileMode.Open, FileAccess.Read, FileShare.None))
					game.Run("CreatePlayerPanelView.OnSkipAllTutorialButtonClick", "wait 1", "HUDView.OnOptionButtonClick", "wait 1", "OptionPanelView.OnSettingButtonClick",
						"SettingPanelView.OnFacebookConnectButtonClick", "FBConnectPanelView.OnConnectButtonClick", "wait 1", "FBConnectPanelView.OnConfirmButtonClick");
				game.Run("SettingPanelView.OnCloseButtonClick", "pause");
				SC.Resolve<QUARENEXFacebookService>().GetData((success, data) => save = data);
				Assert.Equal(coin, save.Coin);
				// The failed connect left the player logged in: the button logs out, then connects again.
				game.Run("OptionPanelView.OnSettingButtonClick", "SettingPanelView.OnFacebookConnectButtonClick",
					"SettingPanelView.OnFacebookConnectButtonClick", "FBConnectPanelView.OnConnectButtonClick", "wait 1", "FBConnectPanelView.OnConfirmButtonClick");
				Assert.Contains("FBCoinText: " + coin, game.Run("show FBSavePanelView"));
				game.Run("FBSavePanelView.OnRestoreButtonClick", "FBRestorePanelView.OnRestoreButtonClick", "wait 5");
				Assert.Equal(coin, SC.Resolve<UserService>().UserData.UserCoin);

			}
		}

		// J35: an upload to the device cloud, and on a new install the restore prompt brings the
		// save back, with the sound on. A failed upload is not taken as made.
		[Fact]
		public void J35_ACloudSaveIsRestoredOnANewInstall()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				SC.Resolve<UserService>().EarnCoin(321);
				int coin = SC.Resolve<UserService>().UserData.UserCoin;
				game.Run("HUDView.OnOptionButtonClick", "wait 1", "OptionPanelView.OnSettingButtonClick");
				// This build hides the settings' cloud-save button, so the panel is opened as that
				// button opens it.
				Assert.Throws<InvalidOperationException>(() => game.Run("SettingPanelView.OnCloudSaveButtonClick"));
				// While the cloud drive cannot take the save, the upload fails and keeps no upload date.
				string cloudFile = Path.Combine(game.Folder, "icloud", "cloud.json");
				Directory.CreateDirectory(cloudFile);
				((SettingPanelView)GameHost.FindView("SettingPanelView")).OnCloudSaveButtonClick();
				Assert.Contains("ResultText: Cloud save failed!", game.Run("CloudActionPanelView.OnUploadButtonClick", "show CloudActionPanelView"));
				Assert.False(UnityEngine.PlayerPrefs.HasKey("last_cloud_save_date"));
				Directory.Delete(cloudFile);
				game.Run("CloudActionPanelView.OnConfirmButtonClick");
				((SettingPanelView)GameHost.FindView("SettingPanelView")).OnCloudSaveButtonClick();
				Assert.Contains("ResultText: Cloud save success!", game.Run("CloudActionPanelView.OnUploadButtonClick", "show CloudActionPanelView"));
				game.Run("CloudActionPanelView.OnConfirmButtonClick", "quit");

				Reinstall(game);
				game.Start();
				Assert.Contains("RestoreButtonText: Restore", game.Run("show CloudActionPanelView"));
				game.Run("CloudActionPanelView.OnRestoreButtonClick", "wait 5");
				Assert.Equal(coin, SC.Resolve<UserService>().UserData.UserCoin);
				Assert.Equal("Player", SC.Resolve<UserService>().UserData.Name);
				game.Run("WhatsNewPanelView.OnCloseButtonClick", "StarterPackPanelView.OnCloseButtonClick", "HUDView.OnOptionButtonClick", "wait 1", "OptionPanelView.OnSettingButtonClick");
				Assert.Contains("MusicText: Music: On\nSoundText: Sound: On", game.Run("show SettingPanelView"));
			}
		}
	}
}
