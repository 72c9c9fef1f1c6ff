/*
 * Shows one player-skill row: its name, level, upgrade cost, and a locked state until the diner
 * reaches the unlock level. Weak subscriptions on Level and IsNew redraw the description, level
 * text, cost and new badge. A click marks a level-0 skill read and, unless the skill is at max
 * level, asks PlayerSkillPanelView to show the upgrade container for it.
 */
using DG.Tweening;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;
using Melsatra;

namespace QUARENEX.Views
{
	public class PlayerSkillElementView : BaseElementView
	{
		public Button PlayerSkillButton;
		public Image PlayerSkillIcon;
		public Image NewIcon;
		public Text PlayerSkillLevelText;
		public Text PlayerSkillNameText;
		public Text PlayerSkillDescriptionText;

		public GameObject UpgradeContainer;
		public Image UpgradeCurrencyIcon;
		public Text UpgradeCurrencyAmountText;

		public GameObject LockedContainer;
		public Text LockedPlayerSkillNameText;
		public Text UnlockDinerLevelText;
		public Image LockedPlayerSkillIcon;

		public UserPlayerSkill UserPlayerSkill { get; set; }

		public void Init(UserPlayerSkill userPlayerSkill)
		{
			UpdateScrollRect();
			UserPlayerSkill = userPlayerSkill;
			// Both icons use the same sprite, so the locked overlay shows the skill it hides.
			PlayerSkillIcon.sprite = LockedPlayerSkillIcon.sprite = ViewManager.UIAtlas.GetSprite(UserPlayerSkill.PlayerSkill.Icon);

			Resubcribe();
		}

		public void Resubcribe()
		{
			PlayerSkillNameText.text = LockedPlayerSkillNameText.text = UserService.GetOtherText("PlayerSkillName", UserPlayerSkill.PlayerSkillId);
			UnlockDinerLevelText.text = string.Format(UserService.GetUIText("ReachLevelText"), UserPlayerSkill.PlayerSkill.UnlockDinerLevel);

			// The two conditions are complements, so exactly one of the button and the lock
			// container is visible.
			PlayerSkillButton.gameObject.SetActive(UserService.UserData.DinerLevel >= UserPlayerSkill.PlayerSkill.UnlockDinerLevel);
			LockedContainer.gameObject.SetActive(UserService.UserData.DinerLevel < UserPlayerSkill.PlayerSkill.UnlockDinerLevel);

			// Each subscription is followed by a direct call, so the row shows current values at
			// once.
			AddDisposable(PropertyWeakSubscription.Subscribe(UserPlayerSkill, () => UserPlayerSkill.Level, OnLevelChanged));
			OnLevelChanged();

			AddDisposable(PropertyWeakSubscription.Subscribe(UserPlayerSkill, () => UserPlayerSkill.IsNew, OnIsNewChanged));
			OnIsNewChanged();
		}

		public void OnLevelChanged()
		{
			PlayerSkillDescriptionText.text = ViewManager.GetPlayerSkillDescription(UserPlayerSkill, false);

			// A null next level means the skill is at max level: the cost is hidden and the max
			// label replaces the level number.
			if (UserPlayerSkill.NextPlayerSkillLevel == null)
			{
				UpgradeContainer.gameObject.SetActive(false);
				PlayerSkillLevelText.text = UserService.GetUIText("LevelMaxText");
			}
			else
			{
				UpgradeContainer.gameObject.SetActive(true);
				PlayerSkillLevelText.text = string.Format(UserService.GetUIText("LevelText"), UserPlayerSkill.Level);
				UpdateUpgradeCurrency();
			}
		}

		public void OnIsNewChanged()
		{
			// The badge appears only once the diner level reaches the unlock level.
			NewIcon.gameObject.SetActive(UserPlayerSkill.IsNew && !(UserPlayerSkill.PlayerSkill.UnlockDinerLevel > UserService.UserData.DinerLevel));
		}

		public void UpdateUpgradeCurrency()
		{
			if (UserPlayerSkill.NextPlayerSkillLevel != null)
			{
				// The sprite name is the lower-cased currency type, e.g. Coin gives icon_coin.
				UpgradeCurrencyIcon.sprite =  ViewManager.UIAtlas.GetSprite("icon_" + UserPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyType.ToLower());
				UpgradeCurrencyAmountText.text = UserPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyAmount.ToString();
			}
		}

		public void OnPlayerSkillButtonClick()
		{
			SoundManager.PlayButtonGeneral();

			// Only at level 0 does a click mark the skill read and refresh the HUD notice.
			if (UserPlayerSkill.Level == 0)
			{
				UserService.ReadUserPlayerSkill(UserPlayerSkill);
				ViewManager.HUDView.RefreshNewUpgradeNotice();
			}

			// At max level the click only plays the sound.
			if (UserPlayerSkill.NextPlayerSkillLevel != null)
			{
				ViewManager.PlayerSkillPanelView.PlayShowUpgradeContainerAnimation(UserPlayerSkill);
			}
		}
	}
}
