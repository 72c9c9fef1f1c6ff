/*
 * Displays one event seat: its guest icon, its locked, cooldown or active state, the points it
 * would earn, challenge progress per seat, and a cooldown countdown. Init stores the seat, and
 * Resubscribe subscribes to GuestId, ActionType and RemainTime. Right after each subscription,
 * Resubscribe calls that handler once so the view matches the current values. The ActionType
 * handler takes a bool: the direct call passes false and snaps containers to their state, while
 * true animates a cooldown-to-active switch. Selection state is pushed in by the event panel
 * through UpdateSelectedState, and the skip button runs a timed sequence that asks the panel to
 * play its skip effect.
 */
using System.Collections;
using DG.Tweening;
using Melsatra;
using Melsatra.Data;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;
using QUARENEX.Business;
using QUARENEX.Services;

namespace QUARENEX.Views
{
    public class EventSeatElementView : BaseElementView
    {
        public UserEventSeat UserEventSeat { get; set; }

        public GameObject TopContainer;
        public Text EarnEventPointText;
        public Button SelectButton;
        public Image SelectBackground;
        public Image GuestIcon;
        public Text EventChallengeProgressText;
        public Button SkipButton;
        public GameObject CooldownContainer;
        public Text RemainTimeText;
        public GameObject LockedContainer;
        public Text UnlockDinerLevelText;

        private bool _completed;
        private bool _selected;

        public void Init(UserEventSeat userEventSeat)
        {
            UserEventSeat = userEventSeat;

            Resubscribe();

            RefreshLanguage();
        }

        public void Resubscribe()
        {
            AddDisposable(PropertyWeakSubscription.Subscribe(UserEventSeat, () => UserEventSeat.GuestId, OnGuestIdChanged));
            OnGuestIdChanged();

            // The subscription is registered with true, while the direct call below passes false,
            // which selects the snapping branch of the handler.
            AddDisposable(PropertyWeakSubscription.Subscribe(UserEventSeat, () => UserEventSeat.ActionType, OnActionTypeChanged, true));
            OnActionTypeChanged(false);

            AddDisposable(PropertyWeakSubscription.Subscribe(UserEventSeat, () => UserEventSeat.RemainTime, OnRemainTimeChanged));
            OnRemainTimeChanged();

            UpdateEventChallengeProgress();
        }

        private void OnGuestIdChanged()
        {
            // The sprite name comes from the guest id, e.g. guest 3 gives "event_icon_guest_3".
            // SetNativeSize lets each icon keep its own dimensions.
            GuestIcon.sprite = ViewManager.UIAtlas.GetSprite("event_icon_guest_" + UserEventSeat.GuestId);
            GuestIcon.SetNativeSize();
        }

        private void OnActionTypeChanged(object temp)
        {
            var onStart = (bool) temp;

            // Locked means cooling down while the seat needs a higher diner level, e.g. unlock
            // level 10 at diner level 7. This is applied in both branches.
            LockedContainer.SetActive(UserEventSeat.ActionType == "Cooldown" && UserEventSeat.EventSeat.UnlockDinerLevel > UserService.UserData.DinerLevel);
            if (!onStart)
            {
                // The cooldown view appears only for unlocked seats, so it never overlaps the lock
                // view.
                CooldownContainer.SetActive(UserEventSeat.ActionType == "Cooldown" && UserEventSeat.EventSeat.UnlockDinerLevel <= UserService.UserData.DinerLevel);
                SelectBackground.gameObject.SetActive(UserEventSeat.ActionType == "Active");

                // Scales are reset because skip or complete animations may have left them at zero.
                if (CooldownContainer.activeSelf)
                {
                    CooldownContainer.transform.localScale = Vector3.one;
                }

                if (SelectBackground.gameObject.activeSelf)
                {
                    SelectBackground.transform.localScale = Vector3.one;
                }
            }
            else
            {
                // Only a visible cooldown turning Active is animated: the cooldown shrinks out,
                // then the selected background grows in. Other changes in this branch leave the
                // containers as they are.
                if (CooldownContainer.activeSelf && UserEventSeat.ActionType == "Active")
                {
                    CooldownContainer.transform.DOScale(0f, 0.2f)
                        .SetEase(Ease.InBack, 1f)
                        .OnComplete(() =>
                        {
                        CooldownContainer.gameObject.SetActive(false);

                        SelectBackground.gameObject.SetActive(true);
                        SelectBackground.transform.localScale = Vector3.zero;

                        SelectBackground.transform.DOScale(1f, 0.2f)
                            .SetEase(Ease.OutBack, 1f);
                        });
                }
            }

            // Earned points are shown only for an active seat while a next event reward still
            // exists.
            if (UserEventSeat.ActionType == "Active" && UserService.UserData.NextEventReward != null)
            {
                EarnEventPointText.gameObject.SetActive(true);
                EarnEventPointText.text = UserService.GetEarnEventPoint(UserEventSeat).ToString();
            }
            else
            {
                EarnEventPointText.gameObject.SetActive(false);
            }

            UpdateEventChallengeProgress();
        }

        private void OnRemainTimeChanged()
        {
            RemainTimeText.text = Converters.UnitTimerText(UserEventSeat.RemainTime, true, 2);
        }

        public void UpdateEventChallengeProgress()
        {
            // Counts this seat's challenge entries, completed ones against those that have a
            // recipe. A seat with no entries gives 0/0 and counts as completed.
            var completeCount = UserService.UserEventChallengeRecipeList.Where(x => x.Seat == UserEventSeat.Seat).Count(x => x.Completed);
            var allCount = UserService.UserEventChallengeRecipeList.Where(x => x.Seat == UserEventSeat.Seat).Count(x => x.EventChallengeRecipe != null);

            _completed = completeCount == allCount;

            EventChallengeProgressText.text = completeCount + "/" + allCount; 
            // Unfinished progress, e.g. "2/3", is wrapped in white.
            if (completeCount < allCount)
            {
                EventChallengeProgressText.text = "<color=#ffffff>" + EventChallengeProgressText.text + "</color>";
            }
        }

        public void OnSelectButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            ViewManager.EventPanelView.SelectEventSeat(UserEventSeat, true, true);
        }

        public void OnSkipButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            StartCoroutine(SkipAnimation());
        }

        public void UpdateSelectedState(UserEventSeat userEventSeat)
        {
            // Compares by reference with the seat the panel selected.
            _selected = UserEventSeat == userEventSeat;
            // A selected seat cannot be selected again. The skip button appears only on the
            // selected seat while its challenges are unfinished.
            SelectButton.enabled = !_selected;

            SelectBackground.sprite = _selected ? ViewManager.UIAtlas.GetSprite("event_bottom_task_button_select") : ViewManager.UIAtlas.GetSprite("event_bottom_task_button");
            SkipButton.gameObject.SetActive(_selected && !_completed);
        }

        public override void RefreshLanguage()
        {
            // Fills the localized level format with the seat's unlock level.
            UnlockDinerLevelText.text = string.Format(UserService.GetUIText("LevelText2"), UserEventSeat.EventSeat.UnlockDinerLevel);

            base.RefreshLanguage();
        }

        private IEnumerator SkipAnimation()
        {
            // Input is blocked for the whole sequence: the background shrinks, earned points hide,
            // the panel plays its skip effect for two seconds, then the cooldown pops in.
            ViewManager.GameOverlayView.ShowBlocker();

            CooldownContainer.gameObject.SetActive(true);
            CooldownContainer.transform.localScale = Vector3.zero;
            SelectBackground.transform.DOScale(0f, 0.2f).SetEase(Ease.InBack, 1f);
            yield return new WaitForSecondsRealtime(0.2f);

            EarnEventPointText.gameObject.SetActive(false);

            ViewManager.EventPanelView.PlaySkipAnimation();

            yield return new WaitForSecondsRealtime(2f);

            CooldownContainer.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack, 1f);
            yield return new WaitForSecondsRealtime(0.2f);

            ViewManager.GameOverlayView.HideOverlay();
        }

        public void PlayPreCompleteAnimation()
        {
            // This and PlayPostCompleteAnimation are a pair that shrink and regrow the selected
            // background around a completion.
            SelectBackground.transform.DOScale(0f, 0.2f).SetEase(Ease.InBack, 1f);
        }

        public void PlayPostCompleteAnimation()
        {
            SelectBackground.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack, 1f);
        }

        /// <summary>
        /// Hides the top section and collapses both state views, leaving the seat in a finished
        /// look.
        /// </summary>
        public void ShowEventCompleteState()
        {
            TopContainer.SetActive(false);

            SelectBackground.transform.localScale = Vector3.zero;
            CooldownContainer.transform.localScale = Vector3.zero;
        }
    }
}
