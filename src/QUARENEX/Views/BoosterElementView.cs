/*
 * Shows one booster row in the shop list. Init sets the icon and price once, and Resubscribe fills
 * in the name and the lock state. For an unlocked booster whose reward group holds MagicPowder,
 * Resubscribe also keeps the owned count live through a weak property subscription on the user
 * data. Resubscribe clears earlier disposables first, so it can run again when the panel reopens
 * without stacking handlers. The buy button opens the buy panel for this booster.
 */
using System;
using System.Linq;
using QUARENEX.Business;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
	public class BoosterElementView : BaseElementView
	{
		public Button BuyButton;
		public Image BoosterIcon;
		public Text BoosterNameText;
		public Text BoosterDescriptionText;
		public Text BoosterOwnedText;
		public Image BuyCurrencyIcon;
		public Text BuyCurrencyAmountText;

		public GameObject LockedContainer;
		public Image LockedBoosterIcon;
		public Text LockedBoosterNameText;
		public Text LockedText;
		
		private UserData _userData;


		public Booster Booster { get; set; }

		public void Init(Booster booster)
		{
			UpdateScrollRect();
		
			Booster = booster;
			
			// The locked and unlocked layouts share one icon sprite, so both show the same
			// booster.
			BoosterIcon.sprite = LockedBoosterIcon.sprite = ViewManager.UIAtlas.GetSprite(booster.Icon);
			BoosterIcon.SetNativeSize();
			
			BuyCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + booster.BuyCurrencyType.ToLower());
			BuyCurrencyAmountText.text = booster.BuyCurrencyAmount.ToString();

			Resubscribe();
		}

		public void Resubscribe()
		{
			ClearDisposables();

			BoosterNameText.text = LockedBoosterNameText.text = UserService.GetOtherText("BoosterName", Booster.BoosterId);
			
			// The row is locked while the unlock level is above the diner level. For example,
			// unlock level 5 at diner level 4 shows the lock text, and at level 5 it shows the buy
			// button.
			if (Booster.UnlockDinerLevel > UserService.UserData.DinerLevel)
			{
				LockedText.text = string.Format(UserService.GetUIText("ReachLevelText"), Booster.UnlockDinerLevel);
				LockedContainer.SetActive(true);
				BuyButton.gameObject.SetActive(false);
			}
			else
			{
				BoosterDescriptionText.text = ViewManager.GetBoosterDescription(Booster);

				if (UserService.GetRewardList(Booster.RewardGroup).Any(x => x.RewardType == "MagicPowder"))
				{
					BoosterOwnedText.gameObject.SetActive(true);

					_userData = UserService.UserData;
					AddDisposable(PropertyWeakSubscription.Subscribe(_userData, () => _userData.UserMagicPowder, OnUserMagicPowderChanged));
					// Called once directly, so the count shows now rather than only after the next
					// change.
					OnUserMagicPowderChanged();
				}
				else
				{
					BoosterOwnedText.gameObject.SetActive(false);
				}
				
				LockedContainer.SetActive(false);
				BuyButton.gameObject.SetActive(true);
			}
		}

		public void OnUserMagicPowderChanged()
		{
			BoosterOwnedText.text = string.Format(UserService.GetUIText("OwnedQuantityText"), _userData.UserMagicPowder);
		}

		public void OnBuyButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
			// Show runs before Init, so the panel is filled after it becomes active.
			ViewManager.BuyBoosterPanelView.Show();
			ViewManager.BuyBoosterPanelView.Init(Booster);
		}
	}
}
