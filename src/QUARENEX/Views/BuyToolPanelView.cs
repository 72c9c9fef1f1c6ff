/*
 * Fills the tool purchase dialog from a UserTool and runs the buy flow. Init sets the icon, name
 * and description, then branches on unlock type. Afterwards it starts the ToolConfirmBuyArrow
 * tutorial if that tutorial has neither started nor finished. The buy click, once the currency
 * check passes, unlocks the tool and closes the dialog.
 */
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
	/// <summary>
	/// Purchase confirmation for a tool; coin, gem and cash unlock types set up the price and lock
	/// state, event and invite tools the lock that tells where they come from.
	/// </summary>
	public class BuyToolPanelView : BasePanelView
	{
		public Image ToolIcon;
		public Text ToolNameText;
		public Text ToolDescriptionText;
		public Button BuyButton;
		public Image BuyButtonBackground;
		public Image BuyCurrencyIcon;
		public Text BuyCurrencyAmountText;
		
		public GameObject LockedContainer;
		public Text LockedText;

		public UserTool UserTool { get; set; }

		public void Init(UserTool userTool)
		{
			UserTool = userTool;
			
			ToolIcon.sprite = ViewManager.UIAtlas.GetSprite(UserTool.Tool.Icon);

			ToolNameText.text = UserService.GetOtherText("ToolName", UserTool.ToolId);
			ToolDescriptionText.text = UserService.GetOtherText("ToolDescription", UserTool.ToolId);
			
			switch (UserTool.Tool.UnlockType)
			{
				case "Coin":
				case "Gem":
				case "Cash":
					// Locked when the tool's unlock level is above the diner level. The price is
					// filled only for unlocked tools.
					if (UserTool.Tool.UnlockDinerLevel > UserService.UserData.DinerLevel)
					{
						BuyButton.gameObject.SetActive(false);
						
						LockedContainer.SetActive(true);
						LockedText.text = string.Format(UserService.GetUIText("ReachLevelText"), UserTool.Tool.UnlockDinerLevel);
					}
					else
					{
						BuyButton.gameObject.SetActive(true);
						LockedContainer.SetActive(false);

						BuyCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + UserTool.Tool.UnlockType.ToLower());
						BuyCurrencyAmountText.text = Converters.ShortenNumberText(UserTool.Tool.UnlockRequireAmount);
					}
					
					// Gem tools stay enabled with the purple button. For other currencies, the
					// button is enabled and blue only if the user can pay UnlockRequireAmount, and
					// grey otherwise.
					if (UserTool.Tool.UnlockType != "Gem")
					{
						var canSpendCurrency = UserService.CanSpendCurrency(UserTool.Tool.UnlockType, UserTool.Tool.UnlockRequireAmount);
				
						BuyButton.enabled = canSpendCurrency;
						BuyButtonBackground.sprite = ViewManager.UIAtlas.GetSprite(canSpendCurrency ? "button_blue_2" : "button_grey_2");
					}
					else
					{
						BuyButton.enabled = true;
						BuyButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_purple_2");
					}
					
					break;

				// Event and invite tools are not sold here.
				case "Event":
					BuyButton.gameObject.SetActive(false);

					LockedContainer.SetActive(true);
					// Event pack tools get the in-app purchase wording, and the event name comes
					// from the unlock reference id.
					LockedText.text = string.Format(UserService.GetUIText(UserService.IsEventPackTool(UserTool.Tool) ? "EventIAPLockedText" : "EventLockedText"), UserService.GetOtherText("EventName", UserTool.Tool.UnlockReferenceId));

					break;

				case "FBInvite":
					BuyButton.gameObject.SetActive(false);

					LockedContainer.SetActive(true);
					LockedText.text = UserService.GetUIText("FBInviteLockedText");

					break;

				// A tool with no unlock type comes with its diner level.
				default:
					BuyButton.gameObject.SetActive(false);

					LockedContainer.SetActive(true);
					LockedText.text = string.Format(UserService.GetUIText("ReachLevelText"), UserTool.Tool.UnlockDinerLevel);

					break;
			}
			
			// Runs for every branch, including the default one, using the tool's unlock type.
			ViewManager.UpdateBuyCurrencyText(BuyCurrencyAmountText, UserTool.Tool.UnlockType);

			// Checking both started and finished keeps the arrow tutorial from starting again on
			// later opens.
			if (!UserService.IsTutorialStarted("ToolConfirmBuyArrow") && !UserService.IsTutorialFinished("ToolConfirmBuyArrow"))
			{
				UserService.CheckStartTutorial("ToolConfirmBuyArrow");
			}

			RefreshLanguage();
		}

		public void OnBuyButtonClick()
		{
			SoundManager.PlayButtonGeneral();

			ViewManager.CheckCanSpendCurrency(UserTool.Tool.UnlockType, UserTool.Tool.UnlockRequireAmount, () =>
			{
				UserService.TrackStats("buy_tool_{0}", UserService.UserData.DinerLevel.ToString(), UserTool.ToolId.ToString());
				
				UserService.UnlockUserTool(UserTool, false);
				Close();

				// Only while that arrow tutorial runs does a purchase finish it, close the upgrade
				// menu and start ToolFinishDialog.
				if (UserService.IsTutorialStarted("ToolConfirmBuyArrow"))
				{
					UserService.CheckFinishTutorial("ToolConfirmBuyArrow");
					
					ViewManager.HUDView.OnCloseUpgradeMenuButtonClick();
					
					UserService.CheckStartTutorial("ToolFinishDialog");
				}
			});
		}
	}
}
