/*
 * Runs the shop screen: a grid of buy slots, a normal gacha and, while a server event is present,
 * an event gacha, each with its energy, refill countdown and gem refill dialog. Init builds the
 * slot views and finds the normal gacha only once. On every call it then re-reads the slots,
 * subscribes to user and gacha properties and calls each handler once so the labels match current
 * values. The buttons open the gacha panel or the refill dialog, and the dialog keeps in
 * _refillShopGacha which gacha it refills.
 */
using System;
using System.Linq;
using UnityEngine;
using QUARENEX.Services;
using QUARENEX.Business;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using Melsatra;

namespace QUARENEX.Views
{
	public class ShopPanelView : BasePanelView
	{
		private UserData _userData;
		private UserShopGacha _normalShopGacha;
		private UserShopGacha _eventShopGacha;
		private List<UserShopSlot> _userShopSlotList;
		/// <summary>
		/// Holds one view per shop slot, created in the first Init; UpdateElementList indexes this
		/// list in step with the slot list.
		/// </summary>
		private List<ShopBuyElementView> _elementList = new List<ShopBuyElementView>();
		public ScrollRect ScrollRect;
		public NpcAnimator NpcAnimator;
		public Text NormalGachaEnergyText;
		public Text NormalGachaRemainTimeText;
		public Button NormalGachaButton;
		public Button NormalRefillEnergyButton;
		public GameObject EventGachaContainer;
		public Text EventGachaLockedText;
		public GameObject EventGachaUnlockedContainer;
		public Text EventGachaEnergyText;
		public Text EventGachaRemainTimeText;
		public Button EventGachaButton;
		public Button EventRefillEnergyButton;
		public Text ShopBuyRemainTimeText;
		public LayoutGroup ElementGrid;
		public GameObject ElementPrefab;
		public GameObject RefillContainer;
		public Image RefillBlocker;
		public GameObject RefillContent;
		public Text RefillGachaCountText;
		public Button RefillEnergyButton;
		public Text RefillEnergyGemText;
		private bool _inited = false;
		/// <summary>
		/// The gacha the open refill dialog belongs to; UpdateRefillContainer sets it and the gem
		/// refill reads it.
		/// </summary>
		private UserShopGacha _refillShopGacha;

		public void Init()
		{
			SoundManager.PlayMusic("BG_shop");
			UserService.ResetShowShopRefreshed();
			if (!_inited)
			{
				_inited = true;
                // Later Init calls reuse these views and only re-initialize them.
                _elementList = UserService.UserShopSlotList.Select(x => CreateElementView(x)).ToList();
				_userData = UserService.UserData;
				// Event id 0 identifies the normal gacha, and UpdateRefillContainer uses the same
				// test.
				_normalShopGacha = UserService.GetUserShopGachaByEventId(0);
			}
			// The event gacha is fetched once and only when both the event and its info exist;
			// otherwise it stays null and the event section is hidden.
			if (_eventShopGacha == null && UserService.HasServerEvent() && UserService.HasServerEventInfo())
			{
				_eventShopGacha = UserService.GetUserShopGachaByEventId(
					UserService.UserData.ServerEventId);
			}
			if (!UserService.IsTutorialFinished("ShopKeeperDialog"))
			{
				UserService.CheckStartTutorial("ShopKeeperDialog");
			}
			// The shopkeeper NPC is hidden while the ShopKeeperDialog tutorial is running.
			NpcAnimator.gameObject.SetActive(!UserService.IsTutorialStarted(
				"ShopKeeperDialog"));
			_userShopSlotList = UserService.UserShopSlotList;
			UpdateElementList();
			// Each subscription is followed by a direct handler call so the label shows the
			// current value before the first change arrives.
			AddDisposable(PropertyWeakSubscription.Subscribe<UserData, int>(
				_userData, () => _userData.ShopBuyRefreshRemainTime,
				OnShopBuyRefreshRemainTimeChanged));
			OnShopBuyRefreshRemainTimeChanged();
			AddDisposable(PropertyWeakSubscription.Subscribe<UserShopGacha, int>(
				_normalShopGacha, () => _normalShopGacha.Energy,
				OnNormalGachaEnergyChanged));
			OnNormalGachaEnergyChanged();
			AddDisposable(PropertyWeakSubscription.Subscribe<UserShopGacha, int>(
				_normalShopGacha, () => _normalShopGacha.EnergyRefreshRemainTime,
				OnNormalGachaRemainTimeChanged));
			OnNormalGachaRemainTimeChanged();
			if (_eventShopGacha != null)
			{
				EventGachaContainer.SetActive(true);
				// An event gacha tied to a tool stays locked until the user has that tool, and the
				// locked text names that tool. No energy subscriptions are made while it is
				// locked.
				if (!String.IsNullOrEmpty(_eventShopGacha.ShopGacha.UnlockByToolType) &&
					!UserService.HasUnlockedTool(_eventShopGacha.ShopGacha.UnlockByToolType))
				{
					EventGachaLockedText.gameObject.SetActive(true);
					EventGachaLockedText.text = String.Format(UserService.GetUIText("ShopGachaLockedText"),
						UserService.GetUIText(_eventShopGacha.ShopGacha.UnlockByToolType + "Text"));
					EventGachaUnlockedContainer.SetActive(false);
				}
				else
				{
					EventGachaLockedText.gameObject.SetActive(false);
					EventGachaUnlockedContainer.SetActive(true);
					AddDisposable(PropertyWeakSubscription.Subscribe<UserShopGacha, int>(
						_eventShopGacha, () => _eventShopGacha.Energy,
						OnEventGachaEnergyChanged));
					OnEventGachaEnergyChanged();
					AddDisposable(PropertyWeakSubscription.Subscribe<UserShopGacha, int>(
						_eventShopGacha, () => _eventShopGacha.EnergyRefreshRemainTime,
						OnEventGachaRemainTimeChanged));
					OnEventGachaRemainTimeChanged();
				}
			}
			else
			{
				EventGachaContainer.SetActive(false);
			}
			RefillContainer.SetActive(false);
			RefreshLanguage();
			// Invoke finds the method by its name string, so a rename of DisableScrollRect must
			// also be made here; it runs 0.1 s later.
			Invoke("DisableScrollRect", 0.1F);
		}

		public void DisableScrollRect()
		{
			ScrollRect.enabled = !UserService.IsTutorialStarted(
				"ShopKeeperDialog");
		}

		public ShopBuyElementView CreateElementView(UserShopSlot userShopSlot)
        {
			GameObject go = Instantiate(ElementPrefab, ElementGrid.transform);
			ShopBuyElementView element = go.GetComponent<ShopBuyElementView>();
			element.Init(userShopSlot);
			return element;
		}

		public void UpdateElementList()
		{
			for (int i = 0; i < _userShopSlotList.Count; i++)
			{
				_elementList[i].Init(_userShopSlotList[i]);
			}
		}
		public void OnShopBuyRefreshRemainTimeChanged()
        {
			ShopBuyRemainTimeText.text = String.Format(
				UserService.GetUIText("RefreshInText"),
				Converters.UnitTimerText(_userData.ShopBuyRefreshRemainTime,
					true, 2));
			// Slots are re-initialized only on a tick where the remaining time equals the full
			// period from GetShopBuyRefreshTime: with a period of 3600 the grid redraws at 3600
			// but not at 3599.
			if (_userData.ShopBuyRefreshRemainTime == UserService.GetShopBuyRefreshTime())
            {
				UpdateElementList();
			}
		}

		public void OnNormalGachaEnergyChanged()
		{
			// Energy is shown as current over max, e.g. "3/5".
			NormalGachaEnergyText.text = _normalShopGacha.Energy + "/"
				+ _normalShopGacha.MaxEnergy;
			// While energy remains, the gacha button shows in green and the countdown shows only
			// below max; at zero the refill button replaces it, in red, and the countdown is
			// always shown.
			if (_normalShopGacha.Energy > 0)
			{
				NormalGachaButton.gameObject.SetActive(true);
				NormalRefillEnergyButton.gameObject.SetActive(false);
				NormalGachaEnergyText.color = new Color32(116, 237, 95, 255);
				NormalGachaRemainTimeText.gameObject.SetActive(
					_normalShopGacha.Energy < _normalShopGacha.MaxEnergy);
				// A refill dialog opened for this same gacha closes once its energy is back above
				// zero.
				if (RefillContainer.activeSelf && _refillShopGacha != null &&
					_refillShopGacha.ShopGacha.EventId ==
					_normalShopGacha.ShopGacha.EventId)
				{
					RefillContainer.SetActive(false);
				}
			}
			else
			{
				NormalGachaButton.gameObject.SetActive(false);
				NormalRefillEnergyButton.gameObject.SetActive(true);
				NormalGachaRemainTimeText.gameObject.SetActive(true);
				NormalGachaEnergyText.color = Color.red;
			}
		}

		public void OnNormalGachaRemainTimeChanged()
		{
			NormalGachaRemainTimeText.text = String.Format(
				UserService.GetUIText("EnergyRemainTimeText"),
				Converters.UnitTimerText(_normalShopGacha.EnergyRefreshRemainTime,
					true, 2));
		}

		public void OnEventGachaEnergyChanged()
		{
			// This dereferences _eventShopGacha, so it must only run once Init has found one; Init
			// subscribes it only in that case.
			EventGachaEnergyText.text = _eventShopGacha.Energy + "/"
				+ _eventShopGacha.MaxEnergy;
			if (_eventShopGacha.Energy > 0)
			{
				EventGachaButton.gameObject.SetActive(true);
				EventRefillEnergyButton.gameObject.SetActive(false);
				EventGachaEnergyText.color = new Color32(116, 237, 95, 255);
				EventGachaRemainTimeText.gameObject.SetActive(
					_eventShopGacha.Energy < _eventShopGacha.MaxEnergy);
				if (RefillContainer.activeSelf && _refillShopGacha != null &&
					_refillShopGacha.ShopGacha.EventId ==
					_eventShopGacha.ShopGacha.EventId)
				{
					RefillContainer.SetActive(false);
				}
			}
			else
			{
				EventGachaButton.gameObject.SetActive(false);
				EventRefillEnergyButton.gameObject.SetActive(true);
				EventGachaRemainTimeText.gameObject.SetActive(true);
				EventGachaEnergyText.color = Color.red;
			}
		}

		public void OnEventGachaRemainTimeChanged()
		{
			EventGachaRemainTimeText.text = String.Format(
				UserService.GetUIText("EnergyRemainTimeText"),
				Converters.UnitTimerText(_eventShopGacha.EnergyRefreshRemainTime,
					true, 2));
		}

		public override void Close()
		{
			// Each slot view's subscriptions are released before the panel closes and the kitchen
			// music starts.
			foreach (ShopBuyElementView element in _elementList)
			{
				element.ClearDisposables();
			}
			SoundManager.PlayMusic("BG_kitchen");
			base.Close();
		}

		public void OnNormalGachaButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			// When CanEarnIngredient is false, the IngredientFullPanelView opens instead of the
			// gacha.
			if (!UserService.CanEarnIngredient())
			{
				ViewManager.IngredientFullPanelView.Show(true);
				ViewManager.IngredientFullPanelView.Init();
				return;
			}
			if (UserService.IsTutorialStarted("NormalGachaArrow"))
			{
				UserService.CheckFinishTutorial("NormalGachaArrow");
			}
			// First-open stats are tracked only after the FinishDialog tutorial is done.
			if (UserService.IsTutorialFinished("FinishDialog"))
			{
				UserService.TrackFirstOpenStats("firstopen_shopgacha");
			}
			ViewManager.ShopGachaPanelView.Show(true);
			ViewManager.ShopGachaPanelView.Init(_normalShopGacha);
		}

		public void OnEventGachaButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			if (!UserService.CanEarnIngredient())
			{
				ViewManager.IngredientFullPanelView.Show(true);
				ViewManager.IngredientFullPanelView.Init();
				return;
			}
			// Unlike the normal gacha, this path does no tutorial or stats handling.
			ViewManager.ShopGachaPanelView.Show(true);
			ViewManager.ShopGachaPanelView.Init(_eventShopGacha);
		}
		
		public void OnNormalOpenRefillButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			UpdateRefillContainer(_normalShopGacha);
			StartCoroutine(ShowRefillAnimation());
		}

		public void OnEventOpenRefillButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			UpdateRefillContainer(_eventShopGacha);
			StartCoroutine(ShowRefillAnimation());
		}

		/// <summary>
		/// Fades in a 60% black blocker over 0.15 s and waits 0.5 s of real time. It then pops the
		/// content from 0.95 to 0.98 scale over 0.2 s with an overshoot ease and settles it at 1.0
		/// over 0.1 s.
		/// </summary>
		private IEnumerator ShowRefillAnimation()
		{
			float duration = .2f;
			RefillContainer.SetActive(true);
			RefillBlocker.color = new Color(0, 0, 0, 0);
			RefillContent.SetActive(false);
			RefillContainer.SetActive(true);
			RefillContent.transform.localScale = Vector3.one * 0.95f;
			RefillBlocker.DOColor(new Color(0, 0, 0, 0.6f), 0.15f);
			yield return new WaitForSecondsRealtime(0.5f);
			RefillContent.gameObject.SetActive(true);
			// SetUpdate(true) runs these tweens on unscaled time, like the realtime waits, so a
			// zero time scale does not stall them.
			RefillContent.transform.DOScale(Vector3.one * 0.98f, duration)
				.SetEase(Ease.OutBack, 5).SetUpdate(true);
			yield return new WaitForSecondsRealtime(duration);
			RefillContent.transform.DOScale(Vector3.one, duration / 2)
				.SetEase(Ease.OutQuad).SetUpdate(true);
		}

		private void UpdateRefillContainer(UserShopGacha userShopGacha)
		{
			_refillShopGacha = userShopGacha;
			// The count is copied from the matching gacha's label, so it shows the value that
			// label had when the dialog opened.
			if (userShopGacha.ShopGacha.EventId == 0)
			{
				RefillGachaCountText.text = NormalGachaEnergyText.text;
			}
			else
			{
				RefillGachaCountText.text = EventGachaEnergyText.text;
			}
			RefillEnergyGemText.text = _refillShopGacha.ShopGacha.RefillGem.ToString();
		}

		public void OnRefillEnergyButtonClick()
		{
			SoundManager.PlayButtonCollect();
			// Spending the gems, resetting the energy and hiding the dialog all happen inside the
			// callback passed to CheckCanSpendCurrency.
			ViewManager.CheckCanSpendCurrency("Gem",
				_refillShopGacha.ShopGacha.RefillGem, () =>
				{
					UserService.SpendCurrency("Gem",
						_refillShopGacha.ShopGacha.RefillGem);
					UserService.ResetShopGachaEnergy(_refillShopGacha);
					RefillContainer.SetActive(false);
				});
		}

		public void OnCloseRefillContainerButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			RefillContainer.SetActive(false);
		}

		public override void RefreshLanguage()
		{
			// Slot views are refreshed before the base panel.
			foreach (ShopBuyElementView element in _elementList)
			{
				element.RefreshLanguage();
			}
			base.RefreshLanguage();
		}
	}
}
