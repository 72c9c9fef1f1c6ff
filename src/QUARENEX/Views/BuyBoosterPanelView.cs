/*
 * Confirmation dialog for buying one booster. Init fills the icon, name, description and price and
 * sets the buy button state. The click handler spends the price, grants the reward group and shows
 * its first reward. A gem price leaves the button enabled with the purple background. Other
 * currencies disable the button and grey it out when the user can't pay.
 */
using System.Linq;
using QUARENEX.Business;
using UnityEngine.UI;

namespace QUARENEX.Views
{
	public class BuyBoosterPanelView : BasePanelView
	{
		public Text TitleText;
		public Image StoreProductIcon;
		public Text DescriptionText;
		public Button BuyButton;
		public Image BuyButtonBackground;
		public Image BuyCurrencyIcon;
		public Text BuyCurrencyAmountText;

		private Booster _booster { get; set; }

		public void Init(Booster booster)
		{
			_booster = booster;
			
			StoreProductIcon.sprite = ViewManager.UIAtlas.GetSprite(booster.Icon);
			TitleText.text = UserService.GetOtherText("BoosterName", _booster.BoosterId);
			DescriptionText.text = ViewManager.GetBoosterDescription(_booster);

			if (_booster.BuyCurrencyType != "Gem")
			{
				var canSpendCurrency = UserService.CanSpendCurrency(_booster.BuyCurrencyType, _booster.BuyCurrencyAmount);

				BuyButton.enabled = canSpendCurrency;
				BuyButtonBackground.sprite = ViewManager.UIAtlas.GetSprite(canSpendCurrency ? "button_blue_2" : "button_grey_2");
			}
			else
			{
				BuyButton.enabled = true;
				BuyButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_purple_2");
			}


			BuyCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + _booster.BuyCurrencyType.ToLower());
			BuyCurrencyAmountText.text = _booster.BuyCurrencyAmount.ToString();
			
			RefreshLanguage();
		}

		public void OnBuyButtonClick()
		{
			SoundManager.PlayButtonGeneral();

			// The purchase steps run only in the callback CheckCanSpendCurrency is given: currency
			// is spent before the reward group is granted, and the panel closes last.
			ViewManager.CheckCanSpendCurrency(_booster.BuyCurrencyType, _booster.BuyCurrencyAmount, () =>
			{
				UserService.TrackStats("buy_booster_{0}", UserService.UserData.DinerLevel.ToString(), _booster.BoosterId.ToString());
				
				UserService.SpendCurrency(_booster.BuyCurrencyType, _booster.BuyCurrencyAmount);
				
				UserService.EarnRewardGroup(_booster.RewardGroup, false);
				
				ViewManager.EarnPanelView.Show();
				// The earn panel shows only the first reward of the group.
				ViewManager.EarnPanelView.Init(UserService.GetRewardList(_booster.RewardGroup).First());
				Close();
			});
		}
	}
}
