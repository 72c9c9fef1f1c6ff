/*
 * Renders one tile of the customization grid and keeps it in step with its UserCustomization. Weak
 * property subscriptions on IsUnlocked and IsNew redraw the price and the new badge, while the
 * unlock type chooses between a price, a level lock, an event lock and an invite lock. The owning
 * panel calls Init when it fills or reuses the tile, and calls UpdateEquippedState whenever the
 * equipped id changes. A click marks the item read and then either equips it or opens the buy
 * panel with a preview.
 */
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
	public class PlayerCustomizationElementView : BaseElementView
	{
		public Button CustomizationButton;
		public Image EquippedBackground;
		public Image CustomizationIcon;
		public GameObject NewIcon;
		public GameObject CurrencyContainer;
		public Image CurrencyIcon;
		public Text CurrencyAmountText;

		public GameObject LockedContainer;
		public Text LockedText;
		
		public GameObject EventFrame;
		public Image EventIcon;

		public UserCustomization UserCustomization { get; set; }
		/// <summary>
		/// Set only by UpdateEquippedState; it stays false until the panel first calls that method.
		/// </summary>
		private bool _equipped;

		public void Init(UserCustomization userCustomization)
		{
			UpdateScrollRect();

			UserCustomization = userCustomization;

			CustomizationIcon.sprite = ViewManager.UIAtlas.GetSprite(UserCustomization.Customization.Icon);

			if (UserCustomization.Customization.UnlockType == "Event")
			{
				EventFrame.SetActive(true);
				// Event icons are looked up by UnlockReferenceId, e.g. a reference id of 3 gives
				// icon_event_3.
				EventIcon.sprite = ViewManager.UIAtlas.GetSprite($"icon_event_{UserCustomization.Customization.UnlockReferenceId}");
			}
			else
			{
				EventFrame.SetActive(false);
			}

			Resubscribe();
		}

		public void Resubscribe()
		{
			// Drops the previous subscriptions, so a reused tile stops reacting to the
			// customization it showed before.
			ClearDisposables();

			AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserCustomization, () => UserCustomization.IsUnlocked, OnIsUnlockedChanged));
			// Each subscription is followed by a direct call, so the tile shows current values
			// without waiting for a change.
			OnIsUnlockedChanged();

			AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserCustomization, () => UserCustomization.IsNew, OnIsNewChanged));
			OnIsNewChanged();

			switch (UserCustomization.Customization.UnlockType)
			{
				case "Coin":
				case "Gem":
				case "Cash":
					// The sprite name is the lower-cased unlock type, e.g. Gem gives icon_gem.
					CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + UserCustomization.Customization.UnlockType.ToLower());
					CurrencyIcon.SetNativeSize();
					CurrencyAmountText.text = Converters.ShortenNumberText(UserCustomization.Customization.UnlockCurrencyAmount);
					ViewManager.UpdateBuyCurrencyText(CurrencyAmountText, UserCustomization.Customization.UnlockType);
					// The level lock shows only while the diner level is below the requirement and
					// the item is still locked.
					LockedContainer.SetActive(UserService.UserData.DinerLevel < UserCustomization.Customization.UnlockDinerLevel && !UserCustomization.IsUnlocked);
					LockedText.text = string.Format(UserService.GetUIText("LevelText2"), UserCustomization.Customization.UnlockDinerLevel);
					break;

				case "Event":
					LockedContainer.gameObject.SetActive(!UserCustomization.IsUnlocked);
					LockedText.text = UserService.GetUIText("EventText");
					// Event and invite items have no price, so the currency container that
					// OnIsUnlockedChanged set above is hidden again.
					CurrencyContainer.gameObject.SetActive(false);
					break;

				case "FBInvite":
					LockedContainer.gameObject.SetActive(!UserCustomization.IsUnlocked);
					LockedText.text = UserService.GetUIText("InviteText");
					CurrencyContainer.gameObject.SetActive(false);
					break;
					
				default:
					LockedContainer.SetActive(false);
					break;
			}
		}

		public void UpdateEquippedState(int customizationId)
		{
			_equipped = UserCustomization.CustomizationId == customizationId;
			EquippedBackground.sprite = _equipped ? ViewManager.UIAtlas.GetSprite("button_brown_select") : ViewManager.UIAtlas.GetSprite("button_brown_frame");
			UpdateCustomizationButton();
		}

		public void OnIsUnlockedChanged()
		{
			// The price shows only for a locked item whose level requirement is met; e.g. a
			// requirement of 5 at diner level 3 hides it, since the level lock covers that case.
			CurrencyContainer.gameObject.SetActive(!UserCustomization.IsUnlocked && !(UserCustomization.Customization.UnlockDinerLevel > UserService.UserData.DinerLevel));
		}

		public void OnIsNewChanged()
		{
			// The badge is suppressed while the item is level-locked.
			NewIcon.gameObject.SetActive(UserCustomization.IsNew && !(UserCustomization.Customization.UnlockDinerLevel > UserService.UserData.DinerLevel));
			// The button state reads NewIcon, so it must be updated after the badge.
			UpdateCustomizationButton();
		}

		private void UpdateCustomizationButton()
		{
			// An equipped tile is disabled unless it still carries the new badge, so a click can
			// still mark it read.
			CustomizationButton.enabled = !_equipped || NewIcon.gameObject.activeSelf;
		}

		public void OnCustomizationButtonClick()
		{
			SoundManager.PlayButtonGeneral();

			UserService.ReadUserCustomization(UserCustomization);
			ViewManager.PlayerCustomizationPanelView.RefreshNewCustomizationNotice();
			ViewManager.HUDView.RefreshNewCustomizationNotice();

			if (UserCustomization.IsUnlocked)
			{
				if (!_equipped)
				{
					UserService.AssignUserCustomization(UserCustomization);
				}
			}
			else
			{
				// A locked item is previewed on the player before the buy panel opens.
				ViewManager.PlayerCustomizationPanelView.UpdateTemporaryCustomization(UserCustomization);
				ViewManager.BuyCustomizationPanelView.Init(UserCustomization);
				ViewManager.BuyCustomizationPanelView.Show(true);
			}
		}
	}
}
