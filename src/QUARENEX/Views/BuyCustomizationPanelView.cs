/*
 * Confirmation dialog for a customization item. Init picks the background by whether the item is a
 * player hat, body or head, and shows the skill icon when the item has a bonus type. It then
 * branches on unlock type: coin, gem and cash items show the price or a reach-level lock, and
 * event and invite items show only a lock message. A buy that passes the currency check unlocks
 * and assigns the item, then closes the dialog.
 */
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
	public class BuyCustomizationPanelView : BasePanelView
	{
		public GameObject DecorationBackground;
		public GameObject PlayerCustomizationBackground;
		public GameObject SkillIcon;
		public Text CustomizationNameText;
		public Text CustomizationDescriptionText;
		
		public Button BuyButton;
		public Image BuyButtonBackground;
		public Image BuyCurrencyIcon;
		public Text BuyCurrencyAmountText;
		
		public GameObject LockedContainer;
		public Text LockedText;
		

		public UserCustomization UserCustomization { get; set; }

		public void Init(UserCustomization userCustomization)
		{
			UserCustomization = userCustomization;

			switch (UserCustomization.Customization.CustomizationType)
			{
				case "PlayerHat":
				case "PlayerBody":
				case "PlayerHead":
					DecorationBackground.SetActive(false);
					PlayerCustomizationBackground.SetActive(true);
					break;

				default:
					DecorationBackground.SetActive(true);
					PlayerCustomizationBackground.SetActive(false);
					break;
			}
			
			SkillIcon.gameObject.SetActive(!string.IsNullOrEmpty(UserCustomization.Customization.BonusType));

			CustomizationNameText.text = UserService.GetOtherText("CustomizationName", UserCustomization.CustomizationId);
			CustomizationDescriptionText.text = ViewManager.GetCustomizationDescription(UserCustomization);

			switch (UserCustomization.Customization.UnlockType)
			{
				case "Coin":
				case "Gem":
				case "Cash":
					// Locked when the item's unlock level is above the diner level. For example,
					// level 12 at diner level 10 hides the buy button and shows the reach-level
					// text with 12.
					if (UserCustomization.Customization.UnlockDinerLevel > UserService.UserData.DinerLevel)
					{
						BuyButton.gameObject.SetActive(false);
						
						LockedContainer.SetActive(true);
						LockedText.text = string.Format(UserService.GetUIText("ReachLevelText"), UserCustomization.Customization.UnlockDinerLevel);
					}
					else
					{
						BuyButton.gameObject.SetActive(true);
						LockedContainer.SetActive(false);

						BuyCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + UserCustomization.Customization.UnlockType.ToLower());
						BuyCurrencyAmountText.text = Converters.ShortenNumberText(UserCustomization.Customization.UnlockCurrencyAmount);

						ViewManager.UpdateBuyCurrencyText(BuyCurrencyAmountText, UserCustomization.Customization.UnlockType);
					}

					// This runs for locked items too, so the hidden button's state is still set.
					// Gem keeps the button enabled and purple, and other currencies are enabled
					// and blue only when CanSpendCurrency is true.
					if (UserCustomization.Customization.UnlockType != "Gem")
					{
						var canSpendCurrency = UserService.CanSpendCurrency(UserCustomization.Customization.UnlockType, UserCustomization.Customization.UnlockCurrencyAmount);
				
						BuyButton.enabled = canSpendCurrency;
						BuyButtonBackground.sprite = ViewManager.UIAtlas.GetSprite(canSpendCurrency ? "button_blue_2" : "button_grey_2");
					}
					else
					{
						BuyButton.enabled = true;
						BuyButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_purple_2");
					}
					
					break;
				
				case "Event":
					BuyButton.gameObject.SetActive(false);

					LockedContainer.SetActive(true);
					// Event pack items use the in-app purchase wording. Both texts take the event
					// name from the unlock reference id.
					if (UserService.IsEventPackCustomization(UserCustomization.Customization))
					{
						LockedText.text = string.Format(UserService.GetUIText("EventIAPLockedText"), UserService.GetOtherText("EventName", UserCustomization.Customization.UnlockReferenceId));
					}
					else
					{
						LockedText.text = string.Format(UserService.GetUIText("EventLockedText"), UserService.GetOtherText("EventName", UserCustomization.Customization.UnlockReferenceId));
					}
					
					break;
				
				case "FBInvite":
					BuyButton.gameObject.SetActive(false);

					LockedContainer.SetActive(true);
					LockedText.text = UserService.GetUIText("FBInviteLockedText");
					
					break;
			}
			
			// Runs for every unlock type, event and invite items included, after the branch above.
			ViewManager.UpdateBuyCurrencyText(BuyCurrencyAmountText, UserCustomization.Customization.UnlockType);
			
			RefreshLanguage();
		}

		public override void OnCloseButtonClick()
		{
			if (ViewManager.PlayerCustomizationPanelView.gameObject.activeSelf)
				ViewManager.PlayerCustomizationPanelView.UpdateTemporaryCustomization(null);
			
			base.OnCloseButtonClick();
		}

		public void OnBuyButtonClick()
		{
			SoundManager.PlayButtonGeneral();

			ViewManager.CheckCanSpendCurrency(UserCustomization.Customization.UnlockType, UserCustomization.Customization.UnlockCurrencyAmount, () =>
			{
				UserService.TrackStats("buy_customization_{0}", UserService.UserData.DinerLevel.ToString(), UserCustomization.CustomizationId.ToString());
				
				// Unlocking comes before assigning, so the item is owned when it is put on.
				UserService.UnlockUserCustomization(UserCustomization, false);
				UserService.AssignUserCustomization(UserCustomization);
				
				Close();
			});
		}
	}
}
