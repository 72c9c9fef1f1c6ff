/*
 * Shows the player's profile: diner level, chef title, name, animated avatar with an optional pet,
 * collection progress and activity counts, plus a popup for renaming. The first Init caches the
 * user data, stats and four customization spots, and every call rebuilds all displayed values from
 * them and hides the edit popup. Opening the edit popup animates it and pre-fills the current
 * name. OnEditPlayerNameTextChanged enables confirm only for non-blank input, and
 * OnConfirmButtonClick sends the trimmed name with the existing gender to
 * UserService.UpdatePlayer.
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
	/// Profile panel view.
	/// </summary>
	public class ProfilePanelView : BasePanelView
	{
		#region UI Properties

		public Text ChefTitleText;
		public Text DinerLevelText;
		public Text PlayerNameText;
		public PlayerAnimator PlayerAnimator;
		public PetAnimator PetAnimator;
		public Image CustomizationCollectionBg;
		public Text CustomizationCollectionText;
		public GameObject CustomizationCollectionDone;
		public Image RecipeCollectionBg;
		public Text RecipeCollectionText;
		public GameObject RecipeCollectionDone;
		public Text WinFoodQuizCountText;
		public Text UseMagicPowderCountText;
		public Text ShinyRecipeGachaCountText;
		public Text RecipeGachaCountText;
		public GameObject EditContainer;
		public GameObject EditContent;
		public InputField EditPlayerNameText;
		public Button ConfirmButton;
		public Image ConfirmButtonBackground;
		public Text ConfirmButtonText;

		#endregion

		#region Private Properties

		/// <summary>
		/// Set by the first Init, so the cached references and the player skeleton are set up once.
		/// </summary>
		private bool _inited = false;

		/// <summary>
		/// Cached on the first Init and read by every later call.
		/// </summary>
		private UserData _userData { get; set; } 
		private UserStats _userStats { get; set; } 

		private UserCustomizationSpot _playerHead { get; set; }
		private UserCustomizationSpot _playerBody { get; set; }
		private UserCustomizationSpot _playerHat { get; set; }
		private UserCustomizationSpot _kitchenPet { get; set; }

		#endregion

		public void Init ()
		{
			if (!_inited) {
				_inited = true;
				_userData = UserService.UserData;
				_userStats = UserService.UserStats;
				
				_playerHead = UserService.GetUserCustomizationSpot ("PlayerHead");
				_playerBody = UserService.GetUserCustomizationSpot ("PlayerBody");
				_playerHat = UserService.GetUserCustomizationSpot ("PlayerHat");
				_kitchenPet = UserService.GetUserCustomizationSpot ("KitchenPet");
				
				// The skeleton is loaded and the idle animation started only once; later calls
				// only change the skin.
				PlayerAnimator.Init ("Animations/SkeletonData/Player/player_SkeletonData");
				PlayerAnimator.PlayAnimation ("IdleUI", true);
				EditPlayerNameText.keyboardType = TouchScreenKeyboardType.NamePhonePad; 
			}

			ChefTitleText.text = UserService.GetOtherText ("ChefTitle", _userData.DinerLevel);
			DinerLevelText.text = _userData.DinerLevel.ToString ();
			PlayerNameText.text = _userData.Name;

			// The skin is reapplied on every Init, so customization changes made since the last
			// open appear.
			PlayerAnimator.UpdatePlayerSkin (_playerHead.CustomizationId, _playerBody.CustomizationId, _playerHat.CustomizationId);

			var playerTransform = PlayerAnimator.GetComponent<RectTransform> ();
			// The pet shows only if its spot has a customization unlocked at or below the current
			// diner level. With a pet the player sits at x 190, otherwise at x 164, both at y
			// -159.
			if (_kitchenPet.Customization != null && _kitchenPet.Customization.UnlockDinerLevel <= _userData.DinerLevel) {
				PetAnimator.gameObject.SetActive (true);
				PetAnimator.Init (_kitchenPet.CustomizationId, "Idle", true);
				playerTransform.anchoredPosition = new Vector2 (190F, -159F);
			} else {
				PetAnimator.gameObject.SetActive (false);
				playerTransform.anchoredPosition = new Vector2 (164F, -159F);
			}

			// Shows unlocked versus total customizations, e.g. 12/40. When the counts match,
			// including an empty dict shown as 0/0, the background turns green and the done marker
			// shows.
			var unlockedCustomizationCount = UserService.UserCustomizationDict.Values.Count (x => x.IsUnlocked);
			var totalCustomizationCount = UserService.UserCustomizationDict.Values.Count;
			CustomizationCollectionText.text = unlockedCustomizationCount + "/" + totalCustomizationCount;
			if (unlockedCustomizationCount == totalCustomizationCount) {
				CustomizationCollectionBg.color = new Color32 (173, 255, 120, 255);
				CustomizationCollectionDone.SetActive (true);
			} else {
				CustomizationCollectionBg.color = new Color32 (229, 222, 194, 255);
				CustomizationCollectionDone.SetActive (false);
			}

			// Only recipes whose Rating is exactly 5 count. For example, 3 of 20 shows 3/20 with
			// the beige background and no done marker.
			var gotCristalRecipeCount = UserService.UserRecipeDict.Values.Count (x => x.Rating == 5);
			var totalRecipeCount = UserService.UserRecipeDict.Values.Count;
			RecipeCollectionText.text = gotCristalRecipeCount + "/" + totalRecipeCount;
			if (gotCristalRecipeCount == totalRecipeCount) {
				RecipeCollectionBg.color = new Color32 (173, 255, 120, 255);
				RecipeCollectionDone.SetActive (true);
			} else {
				RecipeCollectionBg.color = new Color32 (229, 222, 194, 255);
				RecipeCollectionDone.SetActive (false);
			}
			
			WinFoodQuizCountText.text = _userStats.WinFoodQuizCount.ToString ();
			UseMagicPowderCountText.text = _userStats.UseMagicPowderCount.ToString ();
			ShinyRecipeGachaCountText.text = _userStats.ShinyCookCount.ToString ();
			RecipeGachaCountText.text = _userStats.CookCount.ToString ();
			
			// The edit popup is closed whenever the panel is initialised.
			EditContainer.SetActive (false);
			RefreshLanguage ();
		}

		/// <summary>
		/// Scales the content from 0.95 to 0.98, then to 1, using realtime waits. After a further
		/// 0.2 s it selects the input field so it has focus.
		/// </summary>
		IEnumerator ShowEditContainerAnimation ()
		{
			var duration = 0.200f;

			EditContainer.SetActive (true);
			// Pre-fills the field with the current name before the animation starts.
			EditPlayerNameText.text = _userData.Name;
			EditContent.transform.localScale = Vector3.one * 0.95f;
			EditContent.transform.DOScale (Vector3.one * 0.98f, duration).SetEase (Ease.OutBack, 5f).SetUpdate (true);
			yield return new WaitForSecondsRealtime (duration);
			EditContent.transform.DOScale (Vector3.one, duration / 2).SetEase (Ease.OutQuad).SetUpdate (true);
			yield return new WaitForSecondsRealtime (duration);
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject (EditPlayerNameText.gameObject, null);
		}

		public void OnOpenEditContainerClick ()
		{
			StartCoroutine (ShowEditContainerAnimation ());
		}

		public void OnConfirmButtonClick ()
		{
			SoundManager.PlayButtonGeneral ();
			// The name is trimmed before saving, and gender is passed unchanged from the cached
			// data.
			UserService.UpdatePlayer (EditPlayerNameText.text.Trim (), _userData.Gender);
			// The label is read back from _userData after the update, not from the input field.
			PlayerNameText.text = _userData.Name;
			EditContainer.SetActive (false);
		}

		public void OnEditPlayerNameTextChanged ()
		{
			// IsNullOrEmpty is tested first, so Trim never runs on null. Whitespace-only text
			// counts as blank and gets the grey, disabled styling.
			if (string.IsNullOrEmpty (EditPlayerNameText.text) || EditPlayerNameText.text.Trim ().Length == 0) {
				ConfirmButtonBackground.sprite = ViewManager.UIAtlas.GetSprite ("button_grey_2");
				foreach (var shadow in ConfirmButtonText.GetComponents<Shadow>()) {
					shadow.effectColor = OutlineColor.GreyOutline;
				}
				ConfirmButton.enabled = false;
			} else {
				ConfirmButtonBackground.sprite = ViewManager.UIAtlas.GetSprite ("button_green_2");
				foreach (var shadow in ConfirmButtonText.GetComponents<Shadow>()) {
					shadow.effectColor = OutlineColor.GreenOutline;
				}
				ConfirmButton.enabled = true;
			}
		}
	}
}
