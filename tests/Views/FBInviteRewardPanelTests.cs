using System;
using System.Linq;
using QUARENEX.Views;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Views
{
	// The invite reward panel opened through the ViewManager as the option panel opens it.
	[Collection("Game")]
	public class FBInviteRewardPanelTests : IDisposable
	{
		readonly GameServices _game = new GameServices();
		readonly MainSceneViews _scene = new MainSceneViews();

		public FBInviteRewardPanelTests()
		{
			// The earn panel's three reward slots, as the scene holds them.
			var earnPanel = _scene.ViewManager.EarnPanelView;
			for (int i = 0; i < 3; i++)
			{
				var slot = new GameObject("Reward" + i);
				slot.transform.SetParent(earnPanel.RewardGrid.transform);
				earnPanel.RewardObjectList.Add(slot);
				earnPanel.RewardIconList.Add(new GameObject("Icon").AddComponent<Image>());
				earnPanel.RewardTypeTextList.Add(new GameObject("Type").AddComponent<Text>());
				earnPanel.RewardAmountTextList.Add(new GameObject("Amount").AddComponent<Text>());
			}
		}

		public void Dispose()
		{
			_scene.Dispose();
			_game.Dispose();
		}

		[Fact]
		public void ATierThatFriendsReachedIsClaimedOnce()
		{
			var userService = _game.UserService;
			// As the HUD does once Facebook reports one accepted invite.
			userService.CheckUpdateFBInviteReward(1);

			var panel = _scene.ViewManager.FBInviteRewardPanelView;
			panel.Show();
			panel.Init();
			var elements = Player.FindAll<FBInviteRewardElementView>().OrderBy(x => x.UserFBInviteReward.InviteCount).ToList();
			Assert.Equal(new[] { "1", "2", "3" }, elements.Select(x => x.InviteCountText.text));
			Assert.EndsWith("x 20", elements[0].RewardText.text);
			Assert.Equal(new[] { true, false, false }, elements.Select(x => x.ClaimButton.gameObject.activeSelf));

			int gem = userService.UserData.UserGem;
			elements[0].OnClaimButtonClick();
			elements[0].OnClaimButtonClick();
			Assert.Equal(gem + 20, userService.UserData.UserGem);
			Assert.False(elements[0].ClaimButton.gameObject.activeSelf);
			Assert.True(elements[0].ClaimedContainer.activeSelf);
			Assert.True(_scene.ViewManager.EarnPanelView.IsShowing());
			Assert.Equal("20", _scene.ViewManager.EarnPanelView.RewardAmountTextList[0].text);
			Assert.DoesNotContain(_scene.Log, line => line.Contains("Exception"));
		}
	}
}
