/*
 * Drives the popover above a cook spot from the state of its UserCookSpot. Init subscribes to
 * ActionType and RemainTime changes and then renders the current state once. OnActionTypeChanged
 * toggles the Idle, Cook and Complete visuals and advances a chain of tutorial steps.
 * OnPopoverClick routes a tap by lock level and action type. Two countdowns, ticked in Update,
 * fade out the locked hint and the rush-gem hint after a delay. Subscriptions registered with
 * AddDisposable are released in OnDestroy.
 */
using System;
using DG.Tweening;
using QUARENEX.Business;
using QUARENEX.Managers;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class CookSpotPopoverView : BaseUIView
    {
        public UserCookSpot UserCookSpot { get; set; }
        public CanvasGroup LockedContainer;
        public Text UnlockDinerLevelText;
        public GameObject UnlockedContainer;
        public GameObject AvailableContainer;
        public CanvasGroup RushGemContainer;
        public Text RemainTimeText;
        public Text RushGemText;
        public Text RushFreeText;
        public Button CollectButton;

        /// <summary>
        /// Seconds left before the rush-gem hint fades; zero or below means no fade is pending.
        /// _showLockedCountdown does the same for the locked hint.
        /// </summary>
        float _showRushGemCountdown = 0;
        float _showLockedCountdown = 0;

        public void Init(UserCookSpot userCookSpot)
        {
            UserCookSpot = userCookSpot;
            LockedContainer.gameObject.SetActive(false);
            AddDisposable(PropertyWeakSubscription.Subscribe(UserCookSpot, () => UserCookSpot.ActionType, OnActionTypeChanged, true));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserCookSpot, () => UserCookSpot.RemainTime, OnRemainTimeChanged));
            // Renders the initial state directly with false, so opening the popover does not play
            // the ready sound.
            OnActionTypeChanged(false);
            RefreshLanguage();
        }

        public void OnPopoverClick(bool withMagicPowder)
        {
            // On a locked spot, a tap toggles the locked hint. The first tap shows it for 3
            // seconds; a second tap fades it over 0.15 seconds and zeroes the countdown so Update
            // does not start another fade.
            if (UserCookSpot.CookSpot.UnlockDinerLevel > UserService.UserData.DinerLevel)
            {
                SoundManager.Play("SFX_card_select");
                if (!LockedContainer.gameObject.activeSelf)
                {
                    _showLockedCountdown = 3f;
                    LockedContainer.gameObject.SetActive(true);
                    LockedContainer.alpha = 1;
                }
                else
                {
                    _showLockedCountdown = 0;
                    LockedContainer.DOFade(0f, 0.15f).OnComplete(() => LockedContainer.gameObject.SetActive(false));
                }
            } else if (UserCookSpot.ActionType == "Idle"){
                OnAvailableButtonClick();
            }
            else if (UserCookSpot.ActionType == "Cook")
            {
                SoundManager.PlayButtonGeneral();
                // While cooking, a tap toggles the rush-gem hint in the same way, with a 5 second
                // timeout.
                if (!RushGemContainer.gameObject.activeSelf)
                {
					_showRushGemCountdown = 5f;
					RushGemContainer.gameObject.SetActive(true);
					RushGemContainer.alpha = 1;
				}
				else
				{
                    _showRushGemCountdown = 0;
                    RushGemContainer.DOFade(0f, 0.15f).OnComplete(() => RushGemContainer.gameObject.SetActive(false));
				}
			}
			else
			{
				// Any other action type, such as "Complete", collects.
				OnCollectButtonClick();
			}
        }

        public void OnDinerLevelChanged()
        {
            // Shows the unlocked content when DinerLevel is at least the unlock level. This is the
            // complement of the locked test in OnPopoverClick.
            UnlockedContainer.SetActive(UserService.UserData.DinerLevel >= UserCookSpot.CookSpot.UnlockDinerLevel);
        }

        /// <summary>
        /// playSound is typed object and is cast to bool only in the "Complete" case, so a caller
        /// reaching that case must pass a bool.
        /// </summary>
        public void OnActionTypeChanged(object playSound)
        {
            AvailableContainer.SetActive(UserCookSpot.ActionType == "Idle");
            CollectButton.gameObject.SetActive(UserCookSpot.ActionType == "Complete");
            switch (UserCookSpot.ActionType)
            {
                case "Idle":
                RushGemContainer.gameObject.SetActive(false);
                    break;
                case "Cook":
                    // Until the BubbleRushArrow tutorial is finished, the rush hint stays up for
                    // 60 seconds and shows the free label instead of the gem price.
                    if (!UserService.IsTutorialFinished("BubbleRushArrow"))
                    {
                        _showRushGemCountdown = 60f;
                        RushGemContainer.gameObject.SetActive(true);
                        RushGemContainer.DOFade(1f, 0.2f);
                        RushGemText.gameObject.SetActive(false);
                        RushFreeText.gameObject.SetActive(true);
                    }
                    else
                    {
                        RushGemText.gameObject.SetActive(true);
                        RushFreeText.gameObject.SetActive(false);
                    }
                    break;
                case "Complete":
                    if ((bool) playSound)
                    {
                        SoundManager.Play(UserCookSpot.Tool.SFXReady);
                    }
                    RushGemContainer.gameObject.SetActive(false);
					// On completion, any started RushCookDialog or BubbleRushArrow step is checked
					// for finishing. Once BubbleRushArrow counts as finished, the
					// BubbleCollectArrow step is checked for starting.
					if (UserService.IsTutorialStarted("RushCookDialog"))
					{
                        UserService.CheckFinishTutorial("RushCookDialog");
					}
					if (UserService.IsTutorialStarted("BubbleRushArrow"))
					{
						UserService.CheckFinishTutorial("BubbleRushArrow");
					}
					if (UserService.IsTutorialFinished("BubbleRushArrow"))
					{
							UserService.CheckStartTutorial("BubbleCollectArrow");
					}

					break;
            }
            // The timer and gem texts are refreshed after every action change, not only when
            // RemainTime changes.
            OnRemainTimeChanged();
        }

        public void OnRemainTimeChanged()
        {
            RemainTimeText.text = Converters.UnitTimerText(UserCookSpot.RemainTime, true, 2);
            RushGemText.text = UserCookSpot.RushGem.ToString();
        }

        public void OnAvailableButtonClick()
        {
            SoundManager.PlayButtonGeneral();

			if (UserService.IsTutorialStarted("BubbleCookArrow"))
			{
				UserService.CheckFinishTutorial("BubbleCookArrow");
			}

			ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
			{
				ViewManager.GachaRecipePanelView.Show(true);
                ViewManager.GachaRecipePanelView.Init(UserCookSpot);
			});
        }

        public void OnRushGemButtonClick()
        {
            // Ignores taps while the hint is fully transparent, for example at the start of the
            // fade-in from zero.
            if (RushGemContainer.alpha == 0)
            {
                return;
            }
            SoundManager.PlayButtonGeneral();

            // Rushing is offered only while time remains. The rush runs, and the hint hides, only
            // inside the callback that CheckCanSpendCurrency receives for the gem cost.
            if (UserCookSpot.RemainTime > 0)
            {
                ViewManager.CheckCanSpendCurrency("Gem", UserCookSpot.RushGem, () =>
                {
                    if (UserService.IsTutorialStarted("BubbleRushArrow"))
                    {
                        UserService.CheckFinishTutorial("BubbleRushArrow");
                    }
                    ViewManager.MapView.RushCookSpot(UserCookSpot);
                    RushGemContainer.gameObject.SetActive(false);
                });
            }

        }
        public void OnCollectButtonClick()
        {
            SoundManager.Play(UserCookSpot.Tool.SFXCollect);
            // The collect button is hidden immediately, before the map collects the spot.
            CollectButton.gameObject.SetActive(false);
            ViewManager.MapView.CollectCookSpot(UserCookSpot);

				if (UserService.IsTutorialStarted("BubbleCollectArrow"))
				{
					UserService.CheckFinishTutorial("BubbleCollectArrow");
				}
        }

        /// <summary>
        /// Each countdown starts its fade only on the frame it drops to zero or below. After that
        /// the guard stays false, so the fade is not repeated.
        /// </summary>
        public void Update()
        {
			if (_showRushGemCountdown > 0)
			{
				_showRushGemCountdown -= Time.deltaTime;
                if (_showRushGemCountdown <= 0)
				{
					RushGemContainer.DOFade(0f, 0.15f).OnComplete(() => RushGemContainer.gameObject.SetActive(false));
				}
			}
			if (_showLockedCountdown > 0)
			{
				_showLockedCountdown -= Time.deltaTime;
                if (_showLockedCountdown <= 0)
				{
					LockedContainer.DOFade(0f, 0.15f).OnComplete(() => LockedContainer.gameObject.SetActive(false));
				}
			}
        }

        public void OnDestroy()
        {
            // Releases the property subscriptions registered in Init.
            ClearDisposables();
        }
        public override void RefreshLanguage()
        {
            // Fills the localized LevelText2 format with the spot's unlock level before the base
            // class refreshes its own texts.
            UnlockDinerLevelText.text = string.Format(UserService.GetUIText("LevelText2"), UserCookSpot.CookSpot.UnlockDinerLevel);
            base.RefreshLanguage();
        }
    }
}
