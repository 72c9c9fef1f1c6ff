/*
 * Shows the buy dialog for one shop slot: its ingredient with rarity, offered and owned
 * quantities, and actions chosen by the slot's unlock type and price. Buying goes through
 * CheckCanSpendCurrency, and a video unlock plays an ad. Both paths end by running the callback
 * given to Init and closing the panel, so Init must run before any button is used.
 */
using QUARENEX.Business;
using QUARENEX.Services;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;
using Melsatra.AdsService;

namespace QUARENEX.Views
{
	public class ShopSlotPanelView : BasePanelView
	{
		private IAdsService _AdsService;
		public Text TitleText;
		public GameObject IngredientContainer;
		public Image IngredientIcon;
		public Text IngredientRarityText;
		public Text IngredientQuantityText;
		public Text OwnedIngredientQuantityText;
		public Button BuyButton;
		public Image BuyButtonBackground;
		public Image BuyCurrencyIcon;
		public Text BuyCurrencyAmountText;
		public Button VideoButton;
		public Button FreeButton;
		private System.Action _callback;
		private string _unlockType;
		private int _unlockRequireAmount;
		private bool _adsWatched;

		/// <summary>
		/// On each access it tries SC.TryResolve again until that succeeds; it may stay null, and
		/// OnVideoButtonClick then treats ads as unavailable.
		/// </summary>
		protected IAdsService AdsService {
			get
			{
				if (_AdsService == null)
				{
					SC.TryResolve(out _AdsService);
				}

				return _AdsService;
			}
		}

		public UserShopSlot UserShopSlot
		{
			get;
			set;
		}

		public void Init(UserShopSlot userShopSlot, System.Action callback)
		{
			UserShopSlot = userShopSlot;
			_callback = callback;
			// This is cleared on each Init so the new slot can play an ad.
			_adsWatched = false;
			IngredientContainer.SetActive(UserShopSlot.ShopBuyConfig != null);
			UserIngredient userIngredient = UserService.GetUserIngredient(
				UserShopSlot.ShopBuyConfig.IngredientId);
			TitleText.text = string.Format(
				UserService.GetUIText("BuyShopSlotPanelText1"),
				UserService.GetOtherText("IngredientName",
					userIngredient.IngredientId));
			ViewManager.UpdateRarityText(IngredientRarityText,
				userIngredient.Ingredient.Rarity);
			IngredientIcon.sprite = ViewManager.UIAtlas.GetSprite(
				userIngredient.Ingredient.Icon);
			IngredientQuantityText.text = "x" + UserShopSlot.ShopBuyConfig.Quantity;
			OwnedIngredientQuantityText.text = userIngredient.Quantity.ToString();
			_unlockType = UserShopSlot.ShopBuyConfig.UnlockType;
			_unlockRequireAmount = UserShopSlot.ShopBuyConfig.UnlockRequireAmount;
			BuyCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(
				"icon_" + _unlockType.ToLower());
			BuyCurrencyAmountText.text = Converters.ShortenNumberText(
				_unlockRequireAmount);
			ViewManager.UpdateBuyCurrencyText(BuyCurrencyAmountText, _unlockType);
			// For non-video slots, a price of zero shows the free button and a higher price shows
			// the buy button. For currencies other than Gem, the buy button is disabled and grey
			// when the user cannot afford it, while a Gem price always leaves it enabled and
			// purple.
			if (_unlockType != "Video")
			{
				VideoButton.gameObject.SetActive(false);
				FreeButton.gameObject.SetActive(_unlockRequireAmount == 0);
				BuyButton.gameObject.SetActive(_unlockRequireAmount > 0);
				if (_unlockType != "Gem")
				{
					bool canBuy = UserService.CanSpendCurrency(_unlockType,
						_unlockRequireAmount);
					BuyButton.enabled = canBuy;
					BuyButtonBackground.sprite = ViewManager.UIAtlas.GetSprite(
						canBuy ? "button_blue_2" : "button_grey_2");
				}
				else
				{
					BuyButton.enabled = true;
					BuyButtonBackground.sprite = ViewManager.UIAtlas.GetSprite(
						"button_purple_2");
				}
			}
			else
			{
				VideoButton.gameObject.SetActive(true);
				FreeButton.gameObject.SetActive(false);
				BuyButton.gameObject.SetActive(false);
			}
			RefreshLanguage();
		}

		public override void OnCloseButtonClick()
		{
			// Closing a video slot without watching is tracked as "no".
			if (_unlockType == "Video")
				UserService.TrackStats("shopbuy_video", "no", string.Empty,
					string.Empty);
			base.OnCloseButtonClick();
		}

		public void OnBuyButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			ViewManager.CheckCanSpendCurrency(_unlockType,
				_unlockRequireAmount, () =>
				{
					_callback();
					Close();
				});
		}

		public void OnVideoButtonClick()
		{
			SoundManager.PlayButtonGeneral();

			Debug.Log(AdsService);
			// The checks run in order: the cheat flag skips the ad entirely, missing ads open the
			// no-ads panel, and _adsWatched blocks a second ad while one is pending.
			if (UserService.CheatSkipVideo)
			{
				HandleAdsWatched();
			}
			else if (AdsService == null || !AdsService.HasAds(ProjectApplicationDetails.CurrentDetails.DefaultAdZoneKey))
			{
				ViewManager.NoAdsPanelView.Show(true);
				ViewManager.NoAdsPanelView.Init();
			}
			else if (!_adsWatched)
			{
				UserService.TrackStats("shopbuy_video", "yes", string.Empty,
					string.Empty);
				_adsWatched = true;
				// Sound is paused for the ad and resumed in its completion callback whatever the
				// outcome, and an ad that did not play clears _adsWatched so the user can try
				// again.
				SoundManager.Pause();
				AdsService.PlayAd(ProjectApplicationDetails.CurrentDetails.DefaultAdZoneKey, (played) =>
				{
					SoundManager.Resume();
					if (played)
					{
						HandleAdsWatched();
					}
					else
					{
						_adsWatched = false;
					}
				});
			}
		}

		private void HandleAdsWatched()
		{
			// The cheat path and a finished ad both use this: it counts one WatchVideo
			// achievement, grants the slot through the callback, then closes.
			UserService.UpdateAchievementAmount("WatchVideo", 1);
			_callback();
			Close();
		}
	}
}
