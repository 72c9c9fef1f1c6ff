/*
 * Shows the player-customization screen for one slot type (hat, head or body): a grid of element
 * tiles, a preview of the player and details of the equipped item. Init is called on open and
 * again by the tab buttons. Each call reuses a pooled list of tiles, re-initializing, creating or
 * hiding them to match the filtered list. A weak subscription on the slot's CustomizationId pushes
 * equipped changes into the tiles, the detail text and the preview skin. Tiles call back into
 * UpdateTemporaryCustomization and RefreshNewCustomizationNotice.
 */
using QUARENEX.Business;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Melsatra;

namespace QUARENEX.Views
{
	public class PlayerCustomizationPanelView : BasePanelView
	{
		/// <summary>
		/// Spots for all three slots, filled once; the preview skin is built from all of them, not
		/// only from the current tab's spot.
		/// </summary>
		private UserCustomizationSpot _playerHead;
		private UserCustomizationSpot _playerBody;
		private UserCustomizationSpot _playerHat;
		private UserCustomization _currentUserCustomization;

		public PlayerAnimator PlayerAnimator;
		public Button InfoButton;
		public Button HatButton;
		public Button HeadButton;
		public Button BodyButton;
		public GameObject HatButtonHighlight;
		public GameObject HeadButtonHighlight;
		public GameObject BodyButtonHighlight;
		public GameObject NewHeadNotice;
		public GameObject NewBodyNotice;
		public GameObject NewHatNotice;
		public GameObject CurrentCustomizationContainer;
		public GameObject CurrentCustomizationSkillIcon;
		public Text CurrentCustomizationNameText;
		public Text CurrentCustomizationDescriptionText;
		public LayoutGroup ElementGrid;
		public GameObject ElementPrefab;

		/// <summary>
		/// Pool of tiles kept across Init calls; only the entries that match the current list are
		/// visible.
		/// </summary>
		private List<PlayerCustomizationElementView> _elementList = new List<PlayerCustomizationElementView>();
		public UserCustomizationSpot UserCustomizationSpot { get; set; }
		/// <summary>
		/// Guards the one-time spot lookup and animator load.
		/// </summary>
		private bool _inited;

		public void Init(string customizationType)
		{
			// Removes the subscription to the previous tab's spot before a new one is added.
			ClearDisposables();

			if (!_inited)
			{
				_inited = true;

				_playerHead = UserService.GetUserCustomizationSpot("PlayerHead");
				_playerBody = UserService.GetUserCustomizationSpot("PlayerBody");
				_playerHat = UserService.GetUserCustomizationSpot("PlayerHat");

				PlayerAnimator.Init("Animations/SkeletonData/Player/player_SkeletonData");
				PlayerAnimator.PlayAnimation("IdleUI", true);
			}

			UserCustomizationSpot = UserService.GetUserCustomizationSpot(customizationType);

			// The current tab's button is hidden and its highlight is shown in its place.
			HatButton.gameObject.SetActive(customizationType != "PlayerHat");
			HeadButton.gameObject.SetActive(customizationType != "PlayerHead");
			BodyButton.gameObject.SetActive(customizationType != "PlayerBody");
			HatButtonHighlight.SetActive(customizationType == "PlayerHat");
			HeadButtonHighlight.SetActive(customizationType == "PlayerHead");
			BodyButtonHighlight.SetActive(customizationType == "PlayerBody");

			// TriggerEvent items stay out of the grid until they are unlocked; the rest are sorted
			// by Order.
			var customizationList = UserService.UserCustomizationDict.Values.Where(x => x.Customization.CustomizationType == customizationType && (x.Customization.UnlockType != "TriggerEvent" || x.IsUnlocked)).OrderBy(x => x.Customization.Order).ToList();

			// Tiles are reused in place: with 8 pooled tiles and 5 items, the first 5 are
			// re-initialized; with 10 items, 8 are re-initialized and 2 are created.
			for (var i = 0; i < customizationList.Count; i++)
			{
				if (i < _elementList.Count)
				{
					_elementList[i].Init(customizationList[i]);
				}
				else
				{
					_elementList.Add(CreateElementView(customizationList[i]));
				}
			}

			for (var i = 0; i < _elementList.Count; i++)
			{
				// Tiles past the end of the list stay pooled but hidden, e.g. the last 3 in the
				// case of 8 tiles and 5 items.
				_elementList[i].gameObject.SetActive(i < customizationList.Count);
			}

			var gridLayout = GetComponentInChildren<GridLayoutGroup>().GetComponent<RectTransform>();
			// Scrolls the grid back to the top on each Init.
			gridLayout.anchoredPosition = new Vector2(gridLayout.anchoredPosition.x, 0);

			AddDisposable(PropertyWeakSubscription.Subscribe(UserCustomizationSpot, () => UserCustomizationSpot.CustomizationId, OnCustomizationIdChanged, true));
			// The handler casts its argument to bool; passing false here syncs the tiles and
			// preview without playing a change animation.
			OnCustomizationIdChanged(false);

			RefreshNewCustomizationNotice();
			RefreshLanguage();
		}

		public PlayerCustomizationElementView CreateElementView(UserCustomization userCustomization)
		{
			var elementObject = Instantiate(ElementPrefab, ElementGrid.transform);
			var elementView = elementObject.GetComponent<PlayerCustomizationElementView>();
			elementView.Init(userCustomization);

			return elementView;
		}

		/// <summary>
		/// Syncs the tiles, details and preview with the slot's equipped id; when temp is true it
		/// also plays the animation for the changed slot.
		/// </summary>
		public void OnCustomizationIdChanged(object temp)
		{
			var update = (bool)temp;

			foreach (var item in _elementList)
			{
				item.UpdateEquippedState(UserCustomizationSpot.CustomizationId);
			}

			_currentUserCustomization = UserService.GetUserCustomization(UserCustomizationSpot.CustomizationId);
			// The details are hidden when the id has no customization.
			CurrentCustomizationContainer.gameObject.SetActive(_currentUserCustomization != null);

			if (_currentUserCustomization != null)
			{
				CurrentCustomizationSkillIcon.SetActive(!string.IsNullOrEmpty(_currentUserCustomization.Customization.BonusType));
				CurrentCustomizationNameText.text = UserService.GetOtherText("CustomizationName", _currentUserCustomization.CustomizationId);
				CurrentCustomizationDescriptionText.text = ViewManager.GetCustomizationDescription(_currentUserCustomization);
			}

			// Rebuilding the skin from all three spots also drops any preview set by
			// UpdateTemporaryCustomization.
			PlayerAnimator.UpdatePlayerSkin(_playerHead.CustomizationId, _playerBody.CustomizationId, _playerHat.CustomizationId);

			if (update)
			{
				PlayerAnimator.StopAnimation();

				switch (_currentUserCustomization.Customization.CustomizationType)
				{
					case "PlayerBody":
						PlayerAnimator.PlayAnimation("ChangeBody", false);
						break;

					case "PlayerHead":
						PlayerAnimator.PlayAnimation("ChangeHead", false);
						break;

					case "PlayerHat":
						PlayerAnimator.PlayAnimation("ChangeHat", false);
						break;
				}

				// The one-shot change animation is followed by the looping IdleUI.
				PlayerAnimator.AppendAnimation("IdleUI", true);
			}
		}

		/// <summary>
		/// Previews one item by swapping only its slot, e.g. a head item keeps the equipped body
		/// and hat; null restores the equipped set, and a type outside the three slots changes
		/// nothing.
		/// </summary>
		public void UpdateTemporaryCustomization(UserCustomization userCustomization)
		{
			if (userCustomization != null)
			{
				switch (userCustomization.Customization.CustomizationType)
				{
					case "PlayerHead":
						PlayerAnimator.UpdatePlayerSkin(userCustomization.CustomizationId, _playerBody.CustomizationId, _playerHat.CustomizationId);
						break;
					case "PlayerBody":
						PlayerAnimator.UpdatePlayerSkin(_playerHead.CustomizationId, userCustomization.CustomizationId, _playerHat.CustomizationId);
						break;
					case "PlayerHat":
						PlayerAnimator.UpdatePlayerSkin(_playerHead.CustomizationId, _playerBody.CustomizationId, userCustomization.CustomizationId);
						break;
				}
			}
			else
			{
				PlayerAnimator.UpdatePlayerSkin(_playerHead.CustomizationId, _playerBody.CustomizationId, _playerHat.CustomizationId);
			}
		}

		public void RefreshNewCustomizationNotice()
		{
			NewHeadNotice.SetActive(UserService.HasNewCustomization("PlayerHead"));
			NewBodyNotice.SetActive(UserService.HasNewCustomization("PlayerBody"));
			NewHatNotice.SetActive(UserService.HasNewCustomization("PlayerHat"));
		}

		/// <summary>
		/// Clearing the tiles' subscriptions stops hidden tiles from reacting; the next Init
		/// subscribes them again through Resubscribe.
		/// </summary>
		public override void Close()
		{
			ViewManager.MapView.UpdateEditModePlayer();

			foreach (var elementView in _elementList)
			{
				elementView.ClearDisposables();
			}

			base.Close();
		}

		public void OnInfoButtonClick()
		{
			SoundManager.PlayButtonGeneral();

			ViewManager.InfoPanelView.Show(true);
			ViewManager.InfoPanelView.Init(UserService.GetUIText("CustomizationInfoText"));
		}

		public void OnHatButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			Init("PlayerHat");
		}

		public void OnHeadButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			Init("PlayerHead");
		}

		public void OnBodyButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			Init("PlayerBody");
		}

		/// <summary>
		/// Passes the language refresh on to every pooled tile, hidden ones included.
		/// </summary>
		public override void RefreshLanguage()
		{
			foreach (var elementView in _elementList)
			{
				elementView.RefreshLanguage();
			}

			base.RefreshLanguage();
		}
	}
}
