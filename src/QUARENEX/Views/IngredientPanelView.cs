/*
 * Lists the player's ingredients and offers a storage-capacity upgrade. The first Init caches the
 * user data and builds one element view per user ingredient, in SortOrder. Later Inits only
 * resubscribe the existing elements, and Close clears their subscriptions, so Init has to follow
 * each Show. A subscription on InventoryLevel keeps the capacity label and the upgrade entry
 * current. The upgrade popup opens with a scale tween that fills in the next level's cost, and its
 * button spends currency through ViewManager before calling UserService.UpgradeInventory.
 */
using QUARENEX.Business;
using Melsatra;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

namespace QUARENEX.Views
{
	public class IngredientPanelView : BasePanelView
	{
		/// <summary>
		/// Cached from UserService on the first Init; all handlers below read the current and next
		/// inventory levels through it.
		/// </summary>
		private UserData _userData { get; set; }

		/************* Inspector variables *************/
		public Text CapacityText;
		public LayoutGroup ElementGrid;
		public GameObject ElementPrefab;

		public Button OpenUpgradeContainerButton;
		public GameObject UpgradeContainer;
		public GameObject UpgradeContent;
		public Text UpgradeCountText;
		public Text UpgradeDescriptionText;
		public Button UpgradeButton;
		public Image UpgradeButtonBackground;
		public Image UpgradeCurrencyIcon;
		public Text UpgradeCurrencyAmountText;

		/************* Private variables *************/
		private List<IngredientElementView> _elementList = new List<IngredientElementView>();
		/// <summary>
		/// Set on the first Init so element views are instantiated only once for the lifetime of
		/// the panel.
		/// </summary>
		private bool _inited;

		public void Init()
		{
			ViewManager.ShowAnimatedBackground("Purple");

			if (!_inited)
			{
				_userData = UserService.UserData;
				_inited = true;

				// Builds the elements in ascending SortOrder; ToList forces the lazy Select, so
				// every prefab is instantiated here.
				_elementList = UserService.UserIngredientList
					.OrderBy(x => x.Ingredient.SortOrder)
					.Select(x => CreateElementView(x))
					.ToList();
			}
			else
			{
				// The elements already exist; Resubscribe restores the quantity listeners that
				// Close cleared.
				foreach (IngredientElementView ingredientElement in _elementList)
				{
					ingredientElement.Resubscribe();
				}
			}


			AddDisposable(
				PropertyWeakSubscription.Subscribe(
					_userData,
					() => _userData.InventoryLevel,
					OnInventoryLevelChanged
				)
			);
			// Called once directly to fill the labels for the current level without waiting for a
			// change.
			OnInventoryLevelChanged();
				

			// Moves the first vertical layout's content back to the top: x is kept and only y is
			// set to 0.
			RectTransform gridRect = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
			gridRect.anchoredPosition = new Vector2(gridRect.anchoredPosition.x, 0);

			// The upgrade popup always starts hidden and opens only through
			// OnOpenUpgradeContainerButtonClick.
			UpgradeContainer.SetActive(false);

			RefreshLanguage();
		}

		public IngredientElementView CreateElementView(UserIngredient userIngredient)
		{
			// Parents the new element under the grid so the layout group places it.
			GameObject elementObj = Instantiate(ElementPrefab, ElementGrid.transform);
			IngredientElementView ingredientElement = elementObj.GetComponent<IngredientElementView>();

			ingredientElement.Init(userIngredient);

			return ingredientElement;
		}

		public void OnInventoryLevelChanged()
		{
			// The upgrade entry point is shown only while a next inventory level exists.
			OpenUpgradeContainerButton.gameObject.SetActive(_userData.NextInventoryLevel != null);
			
			if (_userData.NextInventoryLevel != null) {
				// Shows the capacity gain. For example, a next Count of 60 and a current Count of
				// 50 give "+10".
				UpgradeCountText.text = "+" + (_userData.NextInventoryLevel.Count - _userData.CurrentInventoryLevel.Count);
				UpgradeDescriptionText.text = string.Format(UserService.GetUIText("IngredientPanelText4"), _userData.NextInventoryLevel.Count);

				// Capacity compares the total held quantity with the current level's Count; the
				// last-level branch below uses a different UI text key.
				CapacityText.text = string.Format(UserService.GetUIText("IngredientPanelText2"), UserService.GetTotalIngredientQuantity(), UserService.UserData.CurrentInventoryLevel.Count);
			}
			else {
				// At the last level the popup is hidden too, since there is no next level to show.
				UpgradeContainer.SetActive(false);

				CapacityText.text = string.Format(UserService.GetUIText("IngredientPanelText3"), UserService.GetTotalIngredientQuantity(), UserService.UserData.CurrentInventoryLevel.Count);
			}
		}

		public override void Close()
		{
			// Releases each element's quantity subscription before closing; Init resubscribes
			// them.
			foreach(IngredientElementView ingredientElement in _elementList)
			{
				ingredientElement.ClearDisposables();
			}
			ViewManager.HUDView.ToggleMenu("Kitchen");

			base.Close();
		}

		/************** Button Events ****************/
		public void OnOpenUpgradeContainerButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			// Analytics events carry the current inventory level number.
			UserService.TrackStats("upgradestorage_tap", _userData.CurrentInventoryLevel.Level.ToString());
			StartCoroutine(ShowUpgradeContainerAnimation());
		}

		/// <summary>
		/// Pops the popup from 95% to 98% scale with an overshoot ease, then settles it at full
		/// size with a half-length tween. SetUpdate(true) and WaitForSecondsRealtime keep it
		/// running when the time scale is zero.
		/// </summary>
		private IEnumerator ShowUpgradeContainerAnimation()
		{
			float duration = 0.2f;

			UpgradeContainer.SetActive(true);

			UpgradeContent.transform.localScale = Vector3.one * 0.95f;
			UpgradeContent.transform.DOScale(Vector3.one * 0.98f, duration).SetEase(Ease.OutBack, 5).SetUpdate(true);
			
			if (_userData.NextInventoryLevel != null) {
				// The icon name is "icon_" plus the lowercased currency type. For example, "Gem"
				// gives "icon_gem".
				UpgradeCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + _userData.NextInventoryLevel.UpgradeCurrencyType.ToLower());
				
				UpgradeCurrencyIcon.SetNativeSize();

				UpgradeCurrencyAmountText.text = Converters.ShortenNumberText(_userData.NextInventoryLevel.UpgradeCurrencyAmount);

				ViewManager.UpdateBuyCurrencyText(UpgradeCurrencyAmountText, _userData.NextInventoryLevel.UpgradeCurrencyType);

				// For non-gem costs the button is enabled only when the player can pay now, and
				// greyed out otherwise. Gem costs stay enabled and purple, leaving affordability
				// to the CheckCanSpendCurrency call at click time.
				if (_userData.NextInventoryLevel.UpgradeCurrencyType != "Gem") {
					bool canPurchase = UserService.CanSpendCurrency(_userData.NextInventoryLevel.UpgradeCurrencyType, _userData.NextInventoryLevel.UpgradeCurrencyAmount);
					UpgradeButton.enabled = canPurchase;
					UpgradeButtonBackground.sprite = ViewManager.UIAtlas.GetSprite(canPurchase ? "button_blue_2" : "button_grey_2");
				}
				else {
					UpgradeButton.enabled = true;
					UpgradeButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_purple_2");
				}
			}

			// Waits for the first tween to finish before starting the settle tween.
			yield return new WaitForSecondsRealtime(duration);
			
			UpgradeContent.transform.DOScale(Vector3.one, duration/2).SetEase(Ease.OutQuad).SetUpdate(true);

		}

		public void OnCloseUpgradeContainerButtonClick()
		{
			SoundManager.PlayButtonClose();
			UserService.TrackStats("upgradestorage_close", _userData.CurrentInventoryLevel.Level.ToString());
			UpgradeContainer.SetActive(false);
		}

		public void OnUpgradeButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			UserService.TrackStats("upgradestorage_upgrade", _userData.CurrentInventoryLevel.Level.ToString());
			// Only the callback upgrades and hides the popup, so nothing changes unless the check
			// invokes it.
			ViewManager.CheckCanSpendCurrency(_userData.NextInventoryLevel.UpgradeCurrencyType, _userData.NextInventoryLevel.UpgradeCurrencyAmount, () => {
				UserService.UpgradeInventory();
				UpgradeContainer.SetActive(false);
			});
		}

		/************* Common Functions ****************/
		public override void RefreshLanguage()
		{
			// Elements refresh their text first, then the base panel does.
			foreach(IngredientElementView ingredientElement in _elementList)
			{
				ingredientElement.RefreshLanguage();
			}

			base.RefreshLanguage();
		}
	}
}
