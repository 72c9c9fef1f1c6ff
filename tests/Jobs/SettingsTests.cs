using System;
using System.IO;
using System.Linq;
using Host;
using Melsatra;
using QUARENEX.Managers;
using QUARENEX.Services;
using QUARENEX.Views;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Jobs
{
	[Collection("Game")]
	public class SettingsTests
	{
		static int Count(string output, string text)
		{
			return output.Split('\n').Count(l => l == text);
		}

		// J36: the option panel opens with its banner at full size; music and sound switch off and
		// are kept; a language switch refreshes the texts in that language (the shipped data holds
		// the English words in every language column); the support mail opens the mail client.
		[Fact]
		public void J36_MusicSoundAndLanguageSwitchAndAreKept()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				game.Run("HUDView.OnOptionButtonClick", "wait 1");
				// The opened panel's banner pops back to its full size.
				Assert.Equal(Vector3.one, ((FadeInAnimation)((OptionPanelView)GameHost.FindView("OptionPanelView")).TransitionInAnimation).Banner.transform.localScale);
				game.Run("OptionPanelView.OnSettingButtonClick", "SettingPanelView.OnMusicButtonClick", "SettingPanelView.OnSoundButtonClick");
				Assert.Contains("MusicText: Music: Off\nSoundText: Sound: Off", game.Run("show SettingPanelView"));
				Assert.Equal(0f, PlayerPrefs.GetFloat("music_volume"));
				Assert.Equal(0f, PlayerPrefs.GetFloat("sound_volume"));

				game.Run("SettingPanelView.OnLanguageButtonClick", "SettingPanelView.OnFRButtonClick");
				Assert.Equal("FR", PlayerPrefs.GetString("language"));
				Assert.Equal("FR", SC.Resolve<UserService>().CurrentLanguage);
				Assert.Contains("MusicText: Music: Off", game.Run("show SettingPanelView"));
				Assert.Contains("OpenURL: mailto:", game.Run("SettingPanelView.OnMailButtonClick"));

				game.Run("quit");
				game.Start();
				Assert.Equal("FR", SC.Resolve<UserService>().CurrentLanguage);
				Assert.Equal(0f, SC.Resolve<SoundManager>().MusicVolume);
			}
		}

		// J37: the profile renames the player; an empty name cannot be confirmed.
		[Fact]
		public void J37_TheProfileRenamesThePlayer()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				game.Run("HUDView.OnOptionButtonClick", "wait 1", "OptionPanelView.OnProfileButtonClick", "ProfilePanelView.OnOpenEditContainerClick", "wait 1",
					"set ProfilePanelView.EditPlayerNameText   ", "ProfilePanelView.OnEditPlayerNameTextChanged");
				Assert.Throws<InvalidOperationException>(() => game.Run("ProfilePanelView.OnConfirmButtonClick"));

				game.Run("set ProfilePanelView.EditPlayerNameText  Bob ", "ProfilePanelView.OnEditPlayerNameTextChanged", "ProfilePanelView.OnConfirmButtonClick");
				Assert.Contains("PlayerNameText: Bob", game.Run("show ProfilePanelView"));
				Assert.Equal("Bob", SC.Resolve<UserService>().UserData.Name);
			}
		}

		// J38: a later start opens What's New; closing it offers the starter pack once.
		[Fact]
		public void J38_ALaterStartOpensWhatsNew()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				game.Run("quit");
				game.Start();
				Assert.Contains("VersionText: Version 1.0.0", game.Run("show WhatsNewPanelView"));
				game.Run("WhatsNewPanelView.OnCloseWhatsNewButtonClick", "WhatsNewPanelView.OnCloseButtonClick");
				Assert.Contains("BuyButtonText: $1.99", game.Run("show StarterPackPanelView"));
				game.Run("StarterPackPanelView.OnCloseButtonClick", "HUDView.OnOptionButtonClick", "wait 1", "OptionPanelView.OnWhatsNewButtonClick", "WhatsNewPanelView.OnCloseButtonClick");
				Assert.Throws<InvalidOperationException>(() => game.Run("show StarterPackPanelView"));
			}
		}

		// J39: after the pet's intro at diner level 5 the player is asked to rate the game; a low
		// rating offers the support mail.
		[Fact]
		public void J39_ThePlayerIsAskedToRateTheGame()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				// Diner level 4 through the cheat grid, then the level-up to 5 as a player sees it.
				game.Run("HUDView.OnOptionButtonClick", "wait 1", "OptionPanelView.OnForceNextDinerLevelButtonClick", "OptionPanelView.OnForceNextDinerLevelButtonClick",
					"OptionPanelView.OnForceNextDinerLevelButtonClick", "OptionPanelView.OnNextDinerLevelButtonClick", "wait 10", "DinerLevelUpPanelView.OnConfirmButtonClick", "wait 6",
					"PetIntroPanelView.OnRejectButtonClick", "wait 6", "PetIntroPanelView.OnMustFeedButtonClick", "wait 6", "PetIntroPanelView.OnMustPetButtonClick", "wait 12");
				Assert.Contains("tenjin: event rateus_rating = 1-4", game.Run("RateUsPanelView.OnLowRatingButtonClick"));
				Assert.Contains("OpenURL: mailto:", game.Run("RateUsPanelView.OnMailButtonClick", "RateUsPanelView.OnConfirmButtonClick"));
				Assert.Throws<InvalidOperationException>(() => game.Run("show RateUsPanelView"));
			}
		}

		// J40 (and J42, whose notification step runs at the quit): back closes the top panel, then
		// offers to quit; "no" stays, "yes" quits and saves.
		[Fact]
		public void J40_J42_BackClosesTheTopPanelThenAsksToQuit()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				game.Run("HUDView.OnOptionButtonClick", "wait 1", "ViewManager.OnBackButtonClick");
				Assert.Throws<InvalidOperationException>(() => game.Run("show OptionPanelView"));
				game.Run("ViewManager.OnBackButtonClick", "QuitGamePanelView.OnNoButtonClick");
				Assert.False(Player.HasQuit);
				SC.Resolve<UserService>().EarnCoin(123);
				int coin = SC.Resolve<UserService>().UserData.UserCoin;
				game.Run("ViewManager.OnBackButtonClick", "QuitGamePanelView.OnYesButtonClick");
				Assert.True(Player.HasQuit);

				game.Start();
				Assert.Equal(coin, SC.Resolve<UserService>().UserData.UserCoin);
			}
		}

		// J41: the reset (tapped twice) starts a new save from the create-player panel.
		[Fact]
		public void J41_AResetStartsANewSave()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				SC.Resolve<UserService>().EarnCoin(1000);
				game.Run("HUDView.OnOptionButtonClick", "wait 1");
				Assert.Contains("ResetText: Tap again to Reset!", game.Run("OptionPanelView.OnResetButtonClick", "show OptionPanelView"));
				game.Run("OptionPanelView.OnResetButtonClick", "wait 5", "show CreatePlayerPanelView");
				var userData = SC.Resolve<UserService>().UserData;
				Assert.Equal("", userData.Name);
				Assert.Equal(500, userData.UserCoin);
			}
		}

		// J43: a first-open stat is sent once, also across starts.
		[Fact]
		public void J43_AFirstOpenStatIsSentOnce()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				string output = game.Run("HUDView.OnOptionButtonClick", "wait 1", "OptionPanelView.OnCloseButtonClick", "wait 1", "HUDView.OnOptionButtonClick", "wait 1", "quit");
				Assert.Equal(1, Count(output, "tenjin: event firstopen_option = 1"));
				Assert.True(SC.Resolve<UserService>().GetUserFirstOpen("firstopen_option").Opened);
				game.Start();
				Assert.Equal(0, Count(game.Run("WhatsNewPanelView.OnCloseButtonClick", "StarterPackPanelView.OnCloseButtonClick", "HUDView.OnOptionButtonClick", "wait 1"), "tenjin: event firstopen_option = 1"));
			}
		}

		// J44: the cheat grid of a build with cheats grants and marks the save; a build without
		// cheats hides it, and its buttons with it.
		[Fact]
		public void J44_TheCheatGridGrantsAndMarksTheSave()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				int coin = userService.UserData.UserCoin;
				game.Run("HUDView.OnOptionButtonClick", "wait 1", "OptionPanelView.OnEarnCoinButtonClick", "OptionPanelView.OnForceNextDinerLevelButtonClick");
				Assert.Equal(coin + 50000, userService.UserData.UserCoin);
				Assert.Equal(2, userService.UserData.DinerLevel);
				Assert.True(userService.UserStats.UsedCheat);
				Assert.True(((OptionPanelView)GameHost.FindView("OptionPanelView")).CheatGrid.activeSelf);

				game.Run("quit");
				game.Start();
				game.Run("WhatsNewPanelView.OnCloseButtonClick", "StarterPackPanelView.OnCloseButtonClick", "HUDView.OnOptionButtonClick", "wait 1");
				Assert.False(((OptionPanelView)GameHost.FindView("OptionPanelView")).CheatGrid.activeSelf);
				coin = userService.UserData.UserCoin;
				Assert.Contains("not shown", Assert.Throws<InvalidOperationException>(() => game.Run("OptionPanelView.OnEarnCoinButtonClick")).Message);
				Assert.Equal(coin, userService.UserData.UserCoin);
			}
		}

		// J45: the content checks find nothing wrong in the shipped game data.
		[Fact]
		public void J45_TheContentChecksFindNothingWrong()
		{
			using (var game = new HostRun())
			{
				game.StartPastTutorials();
				var userService = SC.Resolve<UserService>();
				string from = game.Output;
				string folder = Directory.GetCurrentDirectory();
				// The translation check writes its report into the working folder.
				Directory.SetCurrentDirectory(game.Folder);
				try
				{
					userService.CheckEventPack();
					userService.CheckStarterPack();
					userService.CheckReward();
					userService.CheckChefChallenge();
					userService.CheckTranslation();
					userService.CheckRecipe();
					userService.CheckCustomization();
					userService.CheckEventDish();
					userService.CheckEventRecipePool();
					userService.CheckEventQuest();
				}
				finally
				{
					Directory.SetCurrentDirectory(folder);
				}
				Assert.DoesNotContain("Warning:", game.Output.Substring(from.Length));
				Assert.Equal("", File.ReadAllText(Path.Combine(game.Folder, "translation_error.txt")));
			}
		}
	}
}
