/*
 * Lists the player's skills as instantiated element views and shows an upgrade popup for one
 * selected skill. Init builds the element list once from UserService.UserPlayerSkillDict and
 * reorders the views so gem-priced and level-locked skills sink to the bottom. It then refreshes
 * the currency state and hides the popup. ShowUpgradeContainer fills the popup from
 * _currentPlayerSkill's next level, and the upgrade click spends currency through
 * ViewManager.CheckCanSpendCurrency, upgrades via UserService and closes the popup. Close drops
 * each element's subscriptions, and a later Init resubscribes the existing views instead of
 * creating new ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
	/// <summary>
	/// Player skill panel view.
	/// </summary>
	public class PlayerSkillPanelView : BasePanelView
	{
		#region Fields

		/// <summary>
		/// Keeps the order Init built (ascending skill Order); the on-screen order is changed
		/// separately through sibling indices and does not reorder this list.
		/// </summary>
		private List<PlayerSkillElementView> _elementList = new List<PlayerSkillElementView> ();

		#endregion
	
		#region UI Properties

		public LayoutGroup ElementGrid;
		public GameObject ElementPrefab;
		public GameObject UpgradeContainer;
		public GameObject UpgradeContent;

		public Image PlayerSkillIcon;
		public Text PlayerSkillDescriptionText;
		public Text NextSkillLevelText;

		public Button UpgradeButton;
		public Image UpgradeButtonBackground;
		public Image UpgradeCurrencyIcon;
		public Text UpgradeCurrencyAmountText;

		#endregion

		#region Private Properties

		/// <summary>
		/// Guards one-time creation of element views; every later Init reuses the views already
		/// created.
		/// </summary>
		private bool _inited = false;

		/// <summary>
		/// Skill shown in the upgrade popup, or null when the popup is hidden; OnUpgradeButtonClick
		/// reads its next level.
		/// </summary>
		private UserPlayerSkill _currentPlayerSkill;
		 
		#endregion
		
		public void Init ()
		{
			if (!_inited) {
				_inited = true;
				// Each view is instantiated under ElementGrid in ascending PlayerSkill.Order, so
				// the initial sibling order follows Order.
				_elementList = UserService.UserPlayerSkillDict.Values.OrderBy (x => x.PlayerSkill.Order).Select (x => CreateElementView(x)).ToList ();
			} else {
				// Close cleared each element's disposables, so reopening resubscribes the existing
				// views rather than adding duplicates.
				foreach (var elementView in _elementList) {
					elementView.Resubcribe ();
				}
			}

			// Moves every skill whose current or next level is priced in gems to the end, keeping
			// their relative order; for example A, B(gem), C becomes A, C, B.
			foreach (var elementView in _elementList) {
				if (elementView.UserPlayerSkill.CurrentPlayerSkillLevel != null && elementView.UserPlayerSkill.CurrentPlayerSkillLevel.UpgradeCurrencyType == "Gem") {
					elementView.GetComponent<RectTransform> ().SetAsLastSibling ();
				} else if (elementView.UserPlayerSkill.NextPlayerSkillLevel != null && elementView.UserPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyType == "Gem") {
					elementView.GetComponent<RectTransform> ().SetAsLastSibling ();
				}
			}

			// Runs after the gem pass, so skills that can still be upgraded but need a higher
			// diner level end up last, below the gem skills.
			foreach (var elementView in _elementList) {
				if (elementView.UserPlayerSkill.NextPlayerSkillLevel != null && elementView.UserPlayerSkill.PlayerSkill.UnlockDinerLevel > UserService.UserData.DinerLevel) {
					elementView.GetComponent<RectTransform> ().SetAsLastSibling ();
				}
			}
			// Resets the vertical layout group's anchored y to 0, which puts the list back at its
			// top position.
			var rectTransform = GetComponentInChildren<VerticalLayoutGroup> ().GetComponent<RectTransform> ();
			rectTransform.anchoredPosition = new Vector2 (rectTransform.anchoredPosition.x, 0f);

			UpdateUpgradeCurrency ();
			// Each opening starts with the upgrade popup hidden.
			ShowUpgradeContainer (null);
			RefreshLanguage ();
		}

		public PlayerSkillElementView CreateElementView (UserPlayerSkill userPlayerSkill)
		{
			var elementObj = Instantiate (ElementPrefab, ElementGrid.transform);
			var elementView = elementObj.GetComponent<PlayerSkillElementView> ();
			elementView.Init (userPlayerSkill);
			return elementView;
		}

		public void UpdateUpgradeCurrency ()
		{
			foreach (var elementView in _elementList) {
				elementView.UpdateUpgradeCurrency ();
			}
		}

		/// <summary>
		/// Passing null hides the popup. A skill with no NextPlayerSkillLevel also ends hidden,
		/// because the else branch deactivates the container again.
		/// </summary>
		public void ShowUpgradeContainer (UserPlayerSkill userPlayerSkill)
		{
			_currentPlayerSkill = userPlayerSkill;
			UpgradeContainer.SetActive (_currentPlayerSkill != null);
			if (_currentPlayerSkill != null && _currentPlayerSkill.NextPlayerSkillLevel != null) {
				PlayerSkillIcon.sprite = ViewManager.UIAtlas.GetSprite (_currentPlayerSkill.PlayerSkill.Icon);
				PlayerSkillDescriptionText.text = ViewManager.GetPlayerSkillDescription (_currentPlayerSkill, true);
				NextSkillLevelText.text = string.Format (UserService.GetUIText ("LevelText"), _currentPlayerSkill.NextPlayerSkillLevel.Level);
			
				// The sprite name is the lower-cased currency type with an icon_ prefix.
				UpgradeCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite ("icon_" + _currentPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyType.ToLower ());
				UpgradeCurrencyIcon.SetNativeSize ();
				// A non-gem cost disables the button and uses the grey background when the player
				// can't afford it. A gem cost always leaves the button enabled with the purple
				// background, so affordability is only checked on click.
				if (_currentPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyType != "Gem") {
					var canSpend = UserService.CanSpendCurrency (_currentPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyType, _currentPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyAmount);
					UpgradeButton.enabled = canSpend;
					UpgradeButtonBackground.sprite = ViewManager.UIAtlas.GetSprite (canSpend ? "button_blue_2" : "button_grey_2");
				} else {
					UpgradeButton.enabled = true;
					UpgradeButtonBackground.sprite = ViewManager.UIAtlas.GetSprite ("button_purple_2");
				}
				UpgradeCurrencyAmountText.text = Converters.ShortenNumberText (_currentPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyAmount);
				ViewManager.UpdateBuyCurrencyText (UpgradeCurrencyAmountText, _currentPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyType);
			} else {
				UpgradeContainer.SetActive (false);
			}
		}

		/// <summary>
		/// Set before the coroutine starts, because the coroutine reads _currentPlayerSkill on its
		/// first step.
		/// </summary>
		public void PlayShowUpgradeContainerAnimation (UserPlayerSkill userPlayerSkill)
		{
			_currentPlayerSkill = userPlayerSkill;
			StartCoroutine (ShowUpgradeContainerAnimation ());
		}

		IEnumerator ShowUpgradeContainerAnimation ()
		{
			var duration = 0.200f;

			// Scales the content from 0.95 to 0.98 with an overshooting ease over 0.2 s, then to 1
			// over 0.1 s. SetUpdate(true) and the realtime wait keep this running while
			// Time.timeScale is 0.
			ShowUpgradeContainer (_currentPlayerSkill);
			UpgradeContent.transform.localScale = Vector3.one * 0.95f;
			UpgradeContent.transform.DOScale (Vector3.one * 0.98f, duration).SetEase (Ease.OutBack, 5f).SetUpdate (true);
			yield return new WaitForSecondsRealtime (duration);
			UpgradeContent.transform.DOScale (Vector3.one, duration / 2).SetEase (Ease.OutQuad).SetUpdate (true);
		}

		public void OnUpgradeButtonClick ()
		{
			SoundManager.PlayButtonGeneral ();
			// The callback runs only when CheckCanSpendCurrency lets the spend go through. It
			// records stats, upgrades the skill, refreshes every element's currency state and
			// hides the popup.
			ViewManager.CheckCanSpendCurrency (_currentPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyType, _currentPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyAmount, () => {
				UserService.TrackStats ("buy_playerskill_{0}_{1}", UserService.UserData.DinerLevel.ToString (), _currentPlayerSkill.PlayerSkillId.ToString (), _currentPlayerSkill.NextPlayerSkillLevel.Level.ToString ());
				UserService.UpgradePlayerSkill (_currentPlayerSkill);
				UpdateUpgradeCurrency ();
				ShowUpgradeContainer (null);
				return;
			});
		}

		public void OnCloseUpgradeContainerButtonClick ()
		{
			SoundManager.PlayButtonClose ();
			ShowUpgradeContainer (null);
		}

		public override void Close ()
		{
			// Disposes each element's subscriptions before the base close; Init resubscribes them
			// when the panel is reopened.
			foreach (var elementView in _elementList) {
				elementView.ClearDisposables ();
			}

			base.Close ();
		}
		
		public override void OnCloseButtonClick ()
		{
			base.OnCloseButtonClick ();
			ViewManager.HUDView.ToggleMenu ("Kitchen", true);
		}
		
		public override void RefreshLanguage ()
		{
			// Refreshes each element's text before the panel's own.
			foreach (var elementView in _elementList) {
				elementView.RefreshLanguage ();
			}
			
			base.RefreshLanguage ();
		}
	}
}
