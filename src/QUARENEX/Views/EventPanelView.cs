/*
 * Drives the event screen: it lists the event's seats, shows the challenge recipes and rewards for
 * the selected seat, fills a progress bar toward the next reward tier and shows the remaining
 * event time. Init creates the seat and challenge element views once, re-subscribes to UserData
 * property changes on each opening, and then picks a starting seat depending on whether a next
 * reward tier exists and whether target recipes were passed in. SelectEventSeat switches between
 * three display states: all tiers done, no quest selected, or a quest shown. The coroutines
 * animate the intro, selection, skip and completion, and most of them hold the overlay blocker
 * until they finish. The reward-level handler sets _eventReward and _requireEventPoint, which seat
 * selection, the progress display and the completion flow all read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using QUARENEX.Business;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class EventPanelView : BasePanelView
    {
        /// <summary>
        /// Cached on the first Init. The subscriptions and all progress reads go through this
        /// reference.
        /// </summary>
        private UserData _userData;
        /// <summary>
        /// Reward for the level after CurrentEventRewardLevel. Null means no further tier exists,
        /// and SelectEventSeat then shows the all-completed state.
        /// </summary>
        private EventReward _eventReward;
        /// <summary>
        /// Seat whose quest is currently displayed, or null for the no-quest state. Only
        /// SelectEventSeat assigns it.
        /// </summary>
        private UserEventSeat _currentEventSeat;
        /// <summary>
        /// When this list is non-empty and a reward tier remains, Init selects the seat of its
        /// first entry and animates the matching challenge elements.
        /// </summary>
        private List<UserEventChallengeRecipe> _targetUserEventChallengeRecipeList;

        public Text EventTitleText;
        public Text EventRemainTimeText;
        public Button CloseButton;
        public GameObject EventChallengeRecipeContainer;
        public LayoutGroup ChallengeElementGrid;
        public GameObject ChallengeElementPrefab;
        public Text NoEventQuestText;
        public GameObject EventCompletedContainer;
        public GuestAnimator GuestAnimator;
        public Image EarnEffectPointIcon;
        public Text EarnEventPointText;
        public Text EarnCoinText;
        public LayoutGroup SeatElementGrid;
        public GameObject SeatElementPrefab;
        public GameObject EventProgressContainer;
        public Image EventProgress;
        public Text EventProgressText;
        public GameObject BottomEventCompletedContainer;
        public GameObject EventGuideContainer;
        public Image EventGuideBlocker;
        public GameObject EventGuideContent;
        public List<Image> EventGuideRecipeIconList;
        public Image EventGuideCurrencyIcon;

        [Header("animation ui objects")]
        public CanvasGroup MiddleCanvasGroup;
        public CanvasGroup BottomCanvasGroup;
        public GameObject EventPointIcon;
        public GameObject CoinIcon;
        public CanvasGroup CompleteButton;
        public CanvasGroup EventRewardButton;
        public CanvasGroup EffectEventPoint;
        public Image BottomEventPointIcon;

        /// <summary>
        /// Both lists are filled once on the first Init and reused afterwards. The challenge views
        /// are reloaded by index with whichever seat is selected.
        /// </summary>
        private List<EventChallengeElementView> _challengeElementList = new List<EventChallengeElementView>();
        private List<EventSeatElementView> _seatElementList = new List<EventSeatElementView>();

        /// <summary>
        /// Guards the one-time creation of element views, the cached user data and the guest setup.
        /// </summary>
        private bool _inited;
        private int _eventId;
        /// <summary>
        /// Copied from _eventReward.RequireEventPoint whenever a next tier exists. After the last
        /// tier it keeps its previous value.
        /// </summary>
        private int _requireEventPoint;
        /// <summary>
        /// The guide images only need to be filled once per panel instance.
        /// </summary>
        private bool _eventGuideImageInited;

        /// <summary>
        /// Runs each time the panel opens. The optional list names recipes that just changed, so
        /// the panel can jump to their seat and animate them.
        /// </summary>
        public void Init(List<UserEventChallengeRecipe> targetUserEventChallengeRecipeList = null)
        {
            SoundManager.PlayMusic("BG_restaurant");
            _eventId = UserService.UserData.ServerEventId;
            EventTitleText.text = UserService.GetOtherText("EventTitleText", _eventId);

            _targetUserEventChallengeRecipeList = targetUserEventChallengeRecipeList;
            // Hides the flying point effect so that nothing left over from a previous completion
            // shows at open.
            EffectEventPoint.alpha = 0.0f;

            if (!_inited)
            {
                _inited = true;
                _userData = UserService.UserData;
                // The seat-1 rows decide how many challenge slots exist. For example, if seat 1
                // has three rows, three views are created, and every seat's recipes are later
                // loaded into them by index 1..3.
                _challengeElementList = UserService.UserEventChallengeRecipeList.Where(x => x.Seat == 1).Select(x => CreateChallengeElementView(x)).ToList();
                _seatElementList = UserService.UserEventSeatList.Select(x => CreateSeatElementView(x)).ToList();
                GuestAnimator.Init(101, "Idle");
            }
            else
            {
                // On later openings the existing seat views only re-subscribe, because Close
                // cleared their disposables.
                foreach (var seatElement in _seatElementList)
                {
                    seatElement.Resubscribe();
                }
            }

            EventGuideContainer.SetActive(false);
            // Resubscribe runs the reward-level handler synchronously, so _eventReward is current
            // for the branch that follows.
            Resubscribe();
            // No next tier: show the completed layout with no seat selected and no selection
            // animation.
            if (_eventReward == null)
            {
                SelectEventSeat(null, false, false);
                StartCoroutine(IntroAnimation());
            }
            else if (_targetUserEventChallengeRecipeList != null && _targetUserEventChallengeRecipeList.Count > 0)
            {
                // Uses the seat of the first target entry to choose which seat view to select.
                var targetSeat = _seatElementList.FirstOrDefault(x => x.UserEventSeat.Seat == _targetUserEventChallengeRecipeList.First().Seat);
                // The complete button is left alone here because
                // UpdateEventChallengeRecipeAnimation refreshes it after the element animations.
                SelectEventSeat(targetSeat.UserEventSeat, false, false);
                StartCoroutine(UpdateEventChallengeRecipeAnimation());
            }
            else
            {
                // Otherwise the first seat whose ActionType is "Active" is selected, or none if no
                // such seat exists.
                var userEventSeat = _seatElementList.FirstOrDefault(x => x.UserEventSeat.ActionType == "Active");
                if (userEventSeat != null)
                {
                    SelectEventSeat(userEventSeat.UserEventSeat);
                }
                else
                {
                    SelectEventSeat(null);
                }
                StartCoroutine(IntroAnimation());
                // The guide opens automatically only until the tutorial key is marked finished,
                // which happens right after its coroutine starts.
                if (!UserService.IsTutorialFinished("EventGuidePanel"))
                {
                    StartCoroutine(ShowEventGuide());
                    UserService.CheckFinishTutorial("EventGuidePanel");
                }
            }

            RefreshLanguage();
        }

        /// <summary>
        /// Registers three property subscriptions through AddDisposable and then calls two handlers
        /// immediately to sync the UI. The event point handler is reached through the reward-level
        /// handler when a next tier exists.
        /// </summary>
        private void Resubscribe()
        {
            AddDisposable(PropertyWeakSubscription.Subscribe(_userData, () => _userData.CurrentEventRewardLevel, OnCurrentEventRewardLevelChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(_userData, () => _userData.UserEventPoint, OnUserEventPointChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(_userData, () => _userData.EventRemainTime, OnEventRemainTimeChanged));
            OnCurrentEventRewardLevelChanged();
            OnEventRemainTimeChanged();
        }

        /// <summary>
        /// Instantiates the prefab under the grid's transform and initializes its view component
        /// with the given recipe row.
        /// </summary>
        public EventChallengeElementView CreateChallengeElementView(UserEventChallengeRecipe userEventChallengeRecipe)
        {
            var challengeElementObject = Instantiate(ChallengeElementPrefab, ChallengeElementGrid.transform);
            var eventChallengeElement = challengeElementObject.GetComponent<EventChallengeElementView>();
            eventChallengeElement.Init(userEventChallengeRecipe);
            return eventChallengeElement;
        }

        /// <summary>
        /// Same pattern as the challenge views, but using the seat prefab and grid.
        /// </summary>
        public EventSeatElementView CreateSeatElementView(UserEventSeat userEventSeat)
        {
            var seatElementObject = Instantiate(SeatElementPrefab, SeatElementGrid.transform);
            var eventSeatElement = seatElementObject.GetComponent<EventSeatElementView>();
            eventSeatElement.Init(userEventSeat);
            return eventSeatElement;
        }

        /// <summary>
        /// Looks up the reward one level above the current level. For example, level 2 looks up
        /// reward 3, and a null result means every tier is collected.
        /// </summary>
        private void OnCurrentEventRewardLevelChanged()
        {
            _eventReward = UserService.GetEventReward( _eventId, _userData.CurrentEventRewardLevel + 1);
            if (_eventReward != null)
            {
                // Receives that same next level every time this handler runs, including on each
                // Resubscribe.
                UserService.CheckUpdateEventLevelStart(_eventId, _userData.CurrentEventRewardLevel + 1);
                EventProgressContainer.SetActive(true);
                BottomEventCompletedContainer.SetActive(false);
                _requireEventPoint = _eventReward.RequireEventPoint;
                // The requirement may have just changed, so the bar and the counter are recomputed
                // against it.
                OnUserEventPointChanged();
            }
            else
            {
                EventProgressContainer.SetActive(false);
                BottomEventCompletedContainer.SetActive(true);
                // Switches the panel to the all-completed state with no seat selected.
                SelectEventSeat( null, false, false);
            }
        }

        private void OnUserEventPointChanged()
        {
            // For example, 30 points against 100 gives a fill of 0.3, while 120 points is clamped
            // to 1.0 even though the text still reads 120/100.
            EventProgress.fillAmount = _userData.UserEventPoint > _requireEventPoint ? 1.0f : _userData.UserEventPoint / (float)_requireEventPoint;
            EventProgressText.text = $"{_userData.UserEventPoint}/{_requireEventPoint}";
        }

        private void OnEventRemainTimeChanged()
        {
            // A negative remaining time blanks the label instead of formatting it.
            if (_userData.EventRemainTime >= 0)
            {
                EventRemainTimeText.text = Converters.UnitTimerText(_userData.EventRemainTime, true, 2);
            }
            else
            {
                EventRemainTimeText.text = string.Empty;
            }
        }

        /// <summary>
        /// Stores the seat, updates every seat view's highlight, then shows one of three layouts.
        /// With playAnimation set, loading the recipes is deferred to SelectAnimation, and
        /// updateComplete controls whether the complete button is re-evaluated.
        /// </summary>
        public void SelectEventSeat(UserEventSeat userEventSeat, bool updateComplete = true, bool playAnimation = false)
        {
            _currentEventSeat = userEventSeat;
            foreach (EventSeatElementView eventSeat in _seatElementList)
            {
                eventSeat.UpdateSelectedState(userEventSeat);
            }

            // Recipe container and guest need both a seat and a tier, the no-quest text needs a
            // tier but no seat, and the completed container needs no tier.
            EventChallengeRecipeContainer.SetActive(_currentEventSeat != null && _eventReward != null);
            NoEventQuestText.gameObject.SetActive(_currentEventSeat == null && _eventReward != null);
            EventCompletedContainer.SetActive(_eventReward == null);
            GuestAnimator.gameObject.SetActive(_currentEventSeat != null && _eventReward != null);

            //all event completed state
            if (_eventReward == null)
            {
                foreach (EventSeatElementView eventSeat in _seatElementList)
                {
                    eventSeat.ShowEventCompleteState();
                }

                CompleteButton.gameObject.SetActive(false);
                return;
            }

            //normal state
            if (_currentEventSeat != null)
            {
                // Resets the scale because SkipAnimation shrinks this container to zero.
                EventChallengeRecipeContainer.transform.localScale = Vector3.one;
                CompleteButton.gameObject.SetActive(false);

                // With animation, the data refill happens inside SelectAnimation after its 0.3
                // second pause, while the blocker is shown.
                if (!playAnimation)
                {
                    // The index runs 1..Count to match the 1-based slot argument of
                    // GetUserEventChallengeRecipe, and view i-1 receives slot i.
                    for (int i = 1; i <= _challengeElementList.Count; i++)
                    {
                        _challengeElementList[i - 1].Init(UserService.GetUserEventChallengeRecipe(_currentEventSeat.Seat, i));
                    }

                    EarnEventPointText.text = UserService.GetEarnEventPoint(_currentEventSeat).ToString();
                    EarnCoinText.text = _currentEventSeat.EventQuest.EarnCoin.ToString();
                    if (updateComplete)
                    {
                        UpdateCompleteButton();
                    }
                }
                
                // The guest skin is updated on both the animated and non-animated paths.
                GuestAnimator.UpdateGuestSkin(_currentEventSeat.GuestId);
                GuestAnimator.PlayAnimation("Idle", true);

                if (playAnimation)
                {
                    StartCoroutine(SelectAnimation());
                }
            }
            //no quest state
            else
            {
                // Resets the scale that SkipAnimation starts at 0.5.
                NoEventQuestText.transform.localScale = Vector3.one;
                for (int i = 1; i <= _challengeElementList.Count; i++)
                {
                    // Each slot is cleared by initializing it with null.
                    _challengeElementList[i - 1].Init(null);
                }

                CompleteButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The button shows when, for the current seat, the number of completed rows equals the
        /// number of rows that have a recipe. For example, a seat with two recipe rows, both
        /// completed, gives 2 == 2 and the button is visible.
        /// </summary>
        private void UpdateCompleteButton()
        {
            var completedCount = UserService.UserEventChallengeRecipeList.Where(x => x.Seat == _currentEventSeat.Seat).Count(x => x.Completed);
            var challengeCount = UserService.UserEventChallengeRecipeList.Where(x => x.Seat == _currentEventSeat.Seat).Count(x => x.EventChallengeRecipe != null);
            CompleteButton.gameObject.SetActive(completedCount == challengeCount);
        }

        /// <summary>
        /// Clears the seat views' subscriptions, which Init re-creates on the next opening, and
        /// switches back to the kitchen music.
        /// </summary>
        public override void Close()
        {
            foreach (EventSeatElementView seatElement in _seatElementList)
            {
                seatElement.ClearDisposables();
            }
            SoundManager.PlayMusic("BG_kitchen");
            base.Close();
        }

        public void OnEventGuideButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            StartCoroutine(ShowEventGuide());
        }

        /// <summary>
        /// Fades the blocker to 60% black over 0.15 s and waits 0.4 s in real time. It then pops
        /// the content from 0.95 to 0.98 with an OutBack ease and settles it at 1. The
        /// SetUpdate(true) scale tweens ignore Time.timeScale, as the realtime waits do.
        /// </summary>
        private IEnumerator ShowEventGuide()
        {
            var duration = 0.2f;
            UpdateEventGuideImage();
            EventGuideContainer.SetActive(true);
            EventGuideBlocker.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            EventGuideContent.SetActive(false);
            EventGuideContent.transform.localScale = Vector3.one * 0.95f;
            EventGuideBlocker.DOColor(new Color(0.0f, 0.0f, 0.0f, 0.6f), 0.15f);
            yield return new WaitForSecondsRealtime(0.4f);
            EventGuideContent.gameObject.SetActive(true);
            EventGuideContent.transform.DOScale(Vector3.one * 0.98f, duration).SetUpdate(true).SetEase(Ease.OutBack, 5.0f);
            yield return new WaitForSecondsRealtime(duration);
            EventGuideContent.transform.DOScale(Vector3.one, duration / 2.0f).SetUpdate(true).SetEase(Ease.OutQuad);
        }

        private void UpdateEventGuideImage()
        {
            if (!_eventGuideImageInited)
            {
                _eventGuideImageInited = true;
                // Takes the first three recipes of the event in dictionary enumeration order. The
                // loop indexes 0..2, so it needs three recipes and three icon images.
                var recipeList = UserService.RecipeDict.Values.Where(x => x.EventId == UserService.UserData.ServerEventId).Take(3).ToList();
                for (int i = 0; i < 3; i++)
                {
                    EventGuideRecipeIconList[i].sprite = ViewManager.RecipeAtlas.GetSprite(recipeList[i].Icon);
                    ViewManager.UpdateRecipeIconPosition(EventGuideRecipeIconList[i]);
                }
                // Uses the first reward of the first event-reward entry whose reward type is one
                // of four currencies. The sprite name is built from the lowercase type, so "Gem"
                // becomes "store_product_gem".
                foreach (var eventReward in UserService.EventRewardList.Where(x => x.EventId == UserService.UserData.ServerEventId))
                {
                    var reward = UserService.GetRewardList(eventReward.RewardGroup).First();
                    if (reward.RewardType == "Coin" || reward.RewardType == "Gem" || reward.RewardType == "Cash" || reward.RewardType == "MagicPowder")
                    {
                        EventGuideCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("store_product_" + reward.RewardType.ToLower());
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Closes the guide before showing the reward panel, then calls Show and Init in the same
        /// order as OnRewardButtonClick.
        /// </summary>
        public void OnEventGuideRewardButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            EventGuideContainer.SetActive(false);
            ViewManager.EventRewardPanelView.Show();
            ViewManager.EventRewardPanelView.Init();
        }

        public void OnCloseEventGuideButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            EventGuideContainer.SetActive(false);
        }

        public void OnEventRecipeButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.EventRecipePanelView.Show();
            ViewManager.EventRecipePanelView.Init(_eventId);
        }

        public void OnCompleteButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            StartCoroutine(CompleteAnimation());
        }

        public void OnRewardButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.EventRewardPanelView.Show();
            ViewManager.EventRewardPanelView.Init();
        }

        /// <summary>
        /// Blocks input, waits 0.3 s, loads the selected seat's recipes and earnings, re-evaluates
        /// the complete button that SelectEventSeat skipped, then pulses the elements up and back
        /// over 0.2 s before releasing the overlay.
        /// </summary>
        private IEnumerator SelectAnimation()
        {
            ViewManager.GameOverlayView.ShowBlocker();
            yield return new WaitForSecondsRealtime(0.3f);
            for (int i = 1; i <= _challengeElementList.Count; i++)
            {
                _challengeElementList[i - 1].Init(UserService.GetUserEventChallengeRecipe(_currentEventSeat.Seat, i));
            }

            EarnEventPointText.text = UserService.GetEarnEventPoint(_currentEventSeat).ToString();
            EarnCoinText.text = _currentEventSeat.EventQuest.EarnCoin.ToString();
            UpdateCompleteButton();
            foreach (var challengeElement in _challengeElementList)
            {
                challengeElement.transform.DOScale(1.06f, 0.1f).OnComplete(() => challengeElement.transform.DOScale(1.0f, 0.1f));
            }
            CoinIcon.transform.DOScale(1.1f, 0.1f).OnComplete(() => CoinIcon.transform.DOScale(1.0f, 0.1f));
            EventPointIcon.transform.DOScale(1.1f, 0.1f).OnComplete(() => EventPointIcon.transform.DOScale(1.0f, 0.1f));
            CompleteButton.transform.DOScale(1.06f, 0.1f).OnComplete(() => CompleteButton.transform.DOScale(1.0f, 0.1f));
            yield return new WaitForSecondsRealtime(0.2f);
            ViewManager.GameOverlayView.HideOverlay();
        }

        /// <summary>
        /// Hides the groups and both buttons, waits 0.5 s, then slides the middle group down and
        /// the bottom group up by 10 units while fading them in. The reward button follows 0.8 s
        /// later.
        /// </summary>
        private IEnumerator IntroAnimation()
        {
            ViewManager.GameOverlayView.ShowBlocker();
            MiddleCanvasGroup.alpha = 0.0f;
            BottomCanvasGroup.alpha = 0.0f;
            CompleteButton.alpha = 0.0f;
            EventRewardButton.alpha = 0.0f;
            yield return new WaitForSecondsRealtime(0.5f);
            var middleRect = MiddleCanvasGroup.GetComponent<RectTransform>();
            var bottomRect = BottomCanvasGroup.GetComponent<RectTransform>();
            
            // The position is shifted first, and the tween target is read from the shifted value,
            // so the group ends where it started. For example, y 50 becomes 60 and tweens back to
            // 50. X is forced to 0.
            middleRect.anchoredPosition = new Vector2(0.0f, middleRect.anchoredPosition.y + 10.0f);
            middleRect.DOAnchorPosY(middleRect.anchoredPosition.y - 10.0f, 0.15f).SetEase(Ease.OutQuad);
            bottomRect.anchoredPosition = new Vector2(0.0f, bottomRect.anchoredPosition.y - 10.0f);
            bottomRect.DOAnchorPosY(bottomRect.anchoredPosition.y + 10.0f, 0.15f).SetEase(Ease.OutQuad);
            MiddleCanvasGroup.DOFade(1.0f, 0.15f).SetEase(Ease.OutQuad);
            BottomCanvasGroup.DOFade(1.0f, 0.15f).SetEase(Ease.OutQuad);
            CompleteButton.DOFade(1.0f, 0.15f).SetEase(Ease.OutQuad);
            yield return new WaitForSecondsRealtime(0.8f);

            var eventRewardRect = EventRewardButton.GetComponent<RectTransform>();
            eventRewardRect.anchoredPosition = new Vector2(0.0f, eventRewardRect.anchoredPosition.y - 10.0f);
            eventRewardRect.DOAnchorPosY(eventRewardRect.anchoredPosition.y + 10.0f, 0.15f).SetEase(Ease.OutQuad);
            EventRewardButton.DOFade(1.0f, 0.15f).SetEase(Ease.OutQuad);
            yield return new WaitForSecondsRealtime(0.15f);
            ViewManager.GameOverlayView.HideOverlay();
        }

        /// <summary>
        /// Matches targets to element views by reference on UserEventChallengeRecipe. Targets
        /// without a matching view are skipped.
        /// </summary>
        private IEnumerator UpdateEventChallengeRecipeAnimation()
        {
            ViewManager.GameOverlayView.ShowBlocker();

            foreach (var targetUserEventChallengeRecipe in _targetUserEventChallengeRecipeList)
            {
                var targetEventChallengeRecipe = _challengeElementList.FirstOrDefault(x => x.UserEventChallengeRecipe == targetUserEventChallengeRecipe);
                if (targetEventChallengeRecipe != null)
                {
                    targetEventChallengeRecipe.PlayUpdateAnimation();
                }
            }
            yield return new WaitForSecondsRealtime(0.8f);

            UpdateCompleteButton();
            ViewManager.GameOverlayView.HideOverlay();
        }

        public void PlaySkipAnimation()
        {
            StartCoroutine(SkipAnimation());
        }

        /// <summary>
        /// Shrinks the recipe container while the guest leaves, then pops in the no-quest text. The
        /// skip is committed about 2 s later, and the panel moves to the no-seat state.
        /// </summary>
        private IEnumerator SkipAnimation()
        {
            EventChallengeRecipeContainer.transform.DOScale(0.0f, 0.3f).SetEase(Ease.InBack, 1.0f);
            GuestAnimator.PlayAnimation("SadLeave", false);
            yield return new WaitForSecondsRealtime(0.3f);
            NoEventQuestText.transform.localScale = Vector3.one * 0.5f;
            NoEventQuestText.gameObject.SetActive(true);
            NoEventQuestText.transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack, 1.0f);
            yield return new WaitForSecondsRealtime(1.7f);
            UserService.SkipEventQuest(_currentEventSeat);
            SelectEventSeat(null);
        }

        /// <summary>
        /// Runs the completion sequence under the blocker: element and guest animations, a point
        /// icon flying to the bottom bar, a counted progress fill, then the committed completion, a
        /// seat refresh and possibly the reward panel.
        /// </summary>
        private IEnumerator CompleteAnimation()
        {
            ViewManager.GameOverlayView.ShowBlocker();

            // Forces the bottom group and the reward button fully visible before the effect flies
            // toward the bottom icon.
            BottomCanvasGroup.alpha = 1.0f;
            EventRewardButton.alpha = 1.0f;
            CompleteButton.gameObject.SetActive(false);
            var challengeElementRect = ChallengeElementGrid.GetComponent<RectTransform>();
            // The grid dips 5 units for 0.1 s. The second tween reads the dipped position, so
            // adding 5 returns it to the start.
            challengeElementRect.DOAnchorPosY(challengeElementRect.anchoredPosition.y - 5.0f, 0.1f);
            yield return new WaitForSecondsRealtime(0.1f);
            challengeElementRect.DOAnchorPosY(challengeElementRect.anchoredPosition.y + 5.0f, 0.1f);
            foreach (var challengeElement in _challengeElementList)
            {
                challengeElement.PlayCompleteAnimation();
            }

            GuestAnimator.PlayAnimation("HappyLeave", false);
            var eventSeat = _seatElementList.FirstOrDefault(x => x.UserEventSeat == _currentEventSeat);
            if (eventSeat != null)
            {
                eventSeat.PlayPreCompleteAnimation();
            }

            yield return new WaitForSecondsRealtime(3.533f);

            // Captured before CompleteEventQuest runs further down, so this is the total without
            // this quest's points, and the counter tweens start from it.
            var previousEventPoint = _userData.UserEventPoint;
            // The effect starts on the earn icon, pops, flies for 0.8 s to the bottom icon, then
            // hides, and the bottom icon pulses.
            EffectEventPoint.transform.position = EarnEffectPointIcon.transform.position;
            EffectEventPoint.transform.localScale = Vector3.one * 1.2f;
            EffectEventPoint.DOFade(1.0f, 0.1f);
            EffectEventPoint.transform.DOScale(1.2f, 0.15f).OnComplete(() => EffectEventPoint.transform.DOScale(1.0f, 0.15f));
            yield return new WaitForSeconds(0.4f);

            EffectEventPoint.transform.DOMove(BottomEventPointIcon.transform.position, 0.8f).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                EffectEventPoint.alpha = 0.0f;
                BottomEventPointIcon.transform.DOScale(1.2f, 0.15f).OnComplete(() => BottomEventPointIcon.transform.DOScale(1.0f, 0.15f));
            });
            yield return new WaitForSecondsRealtime(0.8f);
            var earnEventPoint = UserService.GetEarnEventPoint(_currentEventSeat);

            // Compares the point total captured before the quest was completed plus this quest's
            // earnings against the next tier's requirement. Example: previousEventPoint 80, earn 30, requirement
            // 100 gives 110, which is at least 100, so the bar is driven to full and the counter
            // stops at 100 rather than showing 110.
            if (previousEventPoint + earnEventPoint >= _userData.NextEventReward.RequireEventPoint)
            {
                EventProgress.DOFillAmount(1.0f, 0.4f);
                // Interpolates whole numbers from the captured total, rewriting the label and
                // playing the ticker sound on every update for 0.4 s.
                DOTween.To(() => previousEventPoint, x =>
                {
                    EventProgressText.text = x + "/" + _userData.NextEventReward.RequireEventPoint;
                    SoundManager.Play("SFX_exp_ticker");
                }, _userData.NextEventReward.RequireEventPoint, 0.4f).SetEase(Ease.Linear);
            }
            else
            {
                // Partial fill toward the next tier. Example: previousEventPoint 40, earn 30, requirement 100
                // gives a ratio of 0.7.
                var ratio = (previousEventPoint + earnEventPoint) / (float)_userData.NextEventReward.RequireEventPoint;
                EventProgress.DOFillAmount(ratio, 0.4f);
                DOTween.To(() => previousEventPoint, x =>
                {
                    EventProgressText.text = x + "/" + _userData.NextEventReward.RequireEventPoint;
                    SoundManager.Play("SFX_exp_ticker");
                }, previousEventPoint + earnEventPoint, 0.4f).SetEase(Ease.Linear);
            }

            yield return new WaitForSecondsRealtime(0.4f);
            // Squashes the elements and icons to 0.85, then springs them back to 1 with a strong
            // OutBack overshoot.
            foreach (var challengeElement in _challengeElementList)
            {
                challengeElement.transform.DOScale(0.85f, 0.25f).SetEase(Ease.OutQuad);
            }
            CoinIcon.transform.DOScale(0.85f, 0.25f).SetEase(Ease.OutQuad);
            EventPointIcon.transform.DOScale(0.85f, 0.25f).SetEase(Ease.OutQuad);
            yield return new WaitForSecondsRealtime(0.26f);
            foreach (var challengeElement in _challengeElementList)
            {
                challengeElement.transform.DOScale(1.0f, 0.25f).SetEase(Ease.OutBack, 5.0f);
            }
            CoinIcon.transform.DOScale(1.0f, 0.25f).SetEase(Ease.OutBack, 5.0f);
            EventPointIcon.transform.DOScale(1.0f, 0.25f).SetEase(Ease.OutBack, 5.0f);

            // The quest is committed only after the animations. Reselecting the same seat then
            // reloads its slots, earnings and complete-button state from the updated data.
            UserService.CompleteEventQuest(_currentEventSeat);
            SelectEventSeat(_currentEventSeat);
            // Uses the seat view that was found by reference before the wait.
            eventSeat.PlayPostCompleteAnimation();
            GuestAnimator.StopAnimation();
            // Stops the current guest animation, plays the arrival once and queues a looping Idle
            // after it.
            GuestAnimator.PlayAnimation("Come", false);
            GuestAnimator.AppendAnimation("Idle", true);

            // Compares against _requireEventPoint, the requirement stored the last time the
            // reward-level handler found a tier. The ids that CheckCollectEventReward returns are
            // passed to the reward panel.
            if (_userData.UserEventPoint >= _requireEventPoint)
            {
                var collectedIdList = UserService.CheckCollectEventReward();
                ViewManager.EventRewardPanelView.Show();
                ViewManager.EventRewardPanelView.Init(collectedIdList);

                // If the reward-level handler now finds no tier, every seat view switches to the
                // completed look and the panel drops its seat selection.
                if (_eventReward == null)
                {
                    yield return new WaitForSecondsRealtime(0.3f);
                    foreach (EventSeatElementView eventSeat2 in _seatElementList)
                    {
                        eventSeat2.ShowEventCompleteState();
                    }
                    SelectEventSeat(null, false);
                }
            }
            else
            {
                // No tier was reached, so the overlay is released after a 2 s pause.
                yield return new WaitForSecondsRealtime(2.0f);
                ViewManager.GameOverlayView.HideOverlay();
            }
        }

        /// <summary>
        /// Forwards the language refresh to every seat view before running the base refresh.
        /// </summary>
        public override void RefreshLanguage()
        {
            foreach (var seatElement in _seatElementList) {
                seatElement.RefreshLanguage();
            }

            base.RefreshLanguage();
        }
    }
}
