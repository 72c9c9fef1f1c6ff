/*
 * Builds the invite reward list once and reuses it on later openings. The first Init creates one
 * element per UserFBInviteReward, ordered by InviteCount, and keeps them in _elementList. Later
 * Inits only resubscribe those elements, so the list holds the tiers that were in
 * UserFBInviteRewardDict at the first Init. Close clears each element's subscription, which the
 * next Init restores, and RefreshLanguage passes down to every element.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using QUARENEX.Business;
using QUARENEX.Services;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    /// <summary>
    /// Lists the rewards for friends who accepted a Facebook invite, one element per tier in
    /// invite-count order, with the accepted count and an invite button.
    /// </summary>
    public class FBInviteRewardPanelView : BasePanelView
    {
        private QUARENEXFacebookService _FacebookService;

        public Text InviteCountText;
        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;

        private List<FBInviteRewardElementView> _elementList = new List<FBInviteRewardElementView>();
        private bool _inited;

        public QUARENEXFacebookService FacebookService
        {
            get
            {
                // While the field is null, each access tries to resolve again; once set, the same
                // instance is kept.
                if (_FacebookService == null)
                {
                    SC.TryResolve(out _FacebookService);
                }

                return _FacebookService;
            }
        }

        public void Init()
        {
            if (!_inited)
            {
                _inited = true;

                // OrderBy sorts ascending, so tiers of 10, 1 and 5 invites show as 1, 5, 10
                // whatever the dictionary order; ToList runs CreateElementView for each one at
                // once.
                _elementList = UserService.UserFBInviteRewardDict.Values
                    .OrderBy(x => x.InviteCount)
                    .Select(x => CreateElementView(x))
                    .ToList();
            }
            else
            {
                foreach (var x in _elementList)
                {
                    // Restores the InviteState subscription that Close cleared and reapplies the
                    // current state to the buttons.
                    x.Resubscribe();
                }
            }

            // Set on every Init and not watched, so the accepted count changes on screen only when
            // the panel opens again.
            InviteCountText.text = UserService.UserStats.FBInviteAcceptCount.ToString();

            RefreshLanguage();
        }

        public FBInviteRewardElementView CreateElementView(UserFBInviteReward userFBInviteReward)
        {
            // Each copy is parented under the grid, whose layout places it by creation order,
            // which is InviteCount order.
            var go = Instantiate(ElementPrefab, ElementGrid.transform);

            var elementView = go.GetComponent<FBInviteRewardElementView>();
            elementView.Init(userFBInviteReward);

            return elementView;
        }

        /// <summary>
        /// Each opening of the invite dialog is counted; accepted invites are counted later, when
        /// the HUD checks them.
        /// </summary>
        public void OnInviteButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            UserService.UpdateFBInviteOverlayCount(1);
            // Only a successful result tracks FBInviteSubmit, with the diner level and the overlay
            // count, which already includes this opening; a false result tracks nothing.
            FacebookService.InviteFriend(UserService.GetUIText("FBInviteTitleText"), UserService.GetUIText("FBInviteMessageText"), (success) =>
            {
                if (success)
                {
                    UserService.TrackStats(StatsType.FBInviteSubmit, UserService.UserData.DinerLevel.ToString(), UserService.UserStats.FBInviteOverlayCount.ToString());
                }
            });
        }

        public override void Close()
        {
            // Only the subscriptions are cleared; the elements stay for the next Init to
            // resubscribe.
            foreach (var x in _elementList)
            {
                x.ClearDisposables();
            }

            base.Close();
        }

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
