/*
 * Lists the reward levels of the user's current server event and, when given newly claimed levels,
 * animates those claims. Rows are built once on the first Init call, and later calls make each row
 * recompute its state. After the header texts and language refresh, a non-empty level list starts
 * a coroutine. The coroutine shows the blocker, scrolls, resets the affected rows and plays each
 * row's animation one after another before hiding the overlay.
 */
using System.Collections;
using Melsatra;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using QUARENEX.Business;

namespace QUARENEX.Views
{
    public class EventRewardPanelView : BasePanelView
    {

        private List<EventRewardElementView> _elementList = new List<EventRewardElementView>();

        public Text EventTitleText;
        public Text EventProgressText;
        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;

        private bool _inited;
        private List<int> _rewardLevelList;
        public void Init(List<int> rewardLevelList = null)
        {
            if (!_inited)
            {
                _inited = true;

                // Only rewards whose EventId matches the user's ServerEventId are used, sorted
                // ascending by level.
                _elementList = UserService.EventRewardList.Where(x => x.EventId == UserService.UserData.ServerEventId).OrderBy(x => x.Level).Select(x => CreateElementView(x)).ToList();
            }
            else
            {
                foreach (var x in _elementList)
                {
                    x.Resubscribe();
                }
            }

            EventTitleText.text = UserService.GetOtherText("EventTitleText", UserService.UserData.ServerEventId);
            // Fills the localized format with "claimed/total", where a level counts as claimed
            // when it is at or below CurrentEventRewardLevel, e.g. "3/10".
            EventProgressText.text = string.Format(UserService.GetUIText("EventRewardPanelText2"), _elementList.Count(x => x.EventReward.Level <= UserService.UserData.CurrentEventRewardLevel) + "/" + _elementList.Count);

            RefreshLanguage();

            // The levels are kept in a field so the coroutine can read them after Init returns.
            _rewardLevelList = rewardLevelList;
            if (_rewardLevelList != null && _rewardLevelList.Count > 0)
            {
                StartCoroutine(CollectAnimation());
            }
        }

        public EventRewardElementView CreateElementView(EventReward eventReward)
        {
            var go = Instantiate(ElementPrefab, ElementGrid.transform);

            var eventRewardElementView = go.GetComponent<EventRewardElementView>();
            eventRewardElementView.Init(eventReward);

            return eventRewardElementView;
        }

        private IEnumerator CollectAnimation()
        {
            ViewManager.GameOverlayView.ShowBlocker();

            // Scrolls to one level before the first claimed level so the preceding row stays
            // visible, e.g. [4, 5] scrolls to level 3. Level 1 stays 1.
            var scrollToLevel = _rewardLevelList[0];
            if (scrollToLevel > 1)
            {
                scrollToLevel--;
            }
            _elementList.First(x => x.EventReward.Level == scrollToLevel).ScrollToPosition();

            // Claimed rows are reset to their unclaimed look. The row after the list's last level
            // is prepared to become the next target.
            foreach (var eventReward in _elementList)
            {
                if (_rewardLevelList.Contains(eventReward.EventReward.Level))
                {
                    eventReward.InitCollectAnimation();
                }
                else if (eventReward.EventReward.Level == _rewardLevelList.Last() + 1)
                {
                    eventReward.InitNextAnimation();
                }
            }

            for (int i = 0; i < _rewardLevelList.Count; i++)
            {
                var element = _elementList.First(x => x.EventReward.Level == _rewardLevelList[i]);
                element.InitCollectAnimation();
            }

            // Yielding a row's IEnumerator runs it to completion before the loop continues, so
            // rows animate one at a time in level order.
            foreach (var x in _elementList)
            {
                if (_rewardLevelList.Contains(x.EventReward.Level))
                {
                    yield return x.CollectAnimation();
                }
                else if (x.EventReward.Level == _rewardLevelList.Last() + 1)
                {
                    yield return x.NextAnimation();
                }
            }

            ViewManager.GameOverlayView.HideOverlay();
        }

        /// <summary>
        /// Rows are refreshed before the panel's own texts.
        /// </summary>
        public override void RefreshLanguage()
        {
            foreach (var x in _elementList)
            {
                x.RefreshLanguage();
            }

            base.RefreshLanguage();
        }
    }
}
