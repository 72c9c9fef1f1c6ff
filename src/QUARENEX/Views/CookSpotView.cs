/*
 * Drives the animated tool shown at one cook spot from a UserCookSpot model. Init picks a starting
 * clip from the model's state: no tool, cooking with or without magic powder, or finished. It then
 * subscribes to the model's Tool and RemainTime properties, so later model changes switch clips
 * through OnToolChanged and OnRemainTimeChanged. Clicks, rush and collect play one-shot clips and
 * then queue looping ones. Rush and collect call UserService only inside animation callbacks,
 * after their clips end.
 */
using DG.Tweening;
using Melsatra;
using System;
using UnityEngine;

namespace QUARENEX.Views {
    public class CookSpotView : BaseView
    {
        public SpriteRenderer LockedSprite;
        public ToolAnimator ToolAnimator;

        private QUARENEX.Business.UserData _userData { get; set; }

        public QUARENEX.Business.UserCookSpot UserCookSpot { get; set; }

        /// <summary>
        /// Must run before any other method here, since they all read UserCookSpot; earlier
        /// disposables are cleared before new subscriptions are added.
        /// </summary>
        public void Init(QUARENEX.Business.UserCookSpot userCookSpot) {
            ClearDisposables();

            UserCookSpot = userCookSpot;

            // With no tool, tool 101 is shown in its "None" clip. A tool with RemainTime above
            // zero loops a cook clip. Otherwise, for example RemainTime 0, the spot shows
            // "Finish".
            if(UserCookSpot.Tool == null) {
                ToolAnimator.Init(UserService.GetTool(101), "None");
            }
            else if(UserCookSpot.RemainTime > 0) {
                if(UserCookSpot.WithMagicPowder) {
                    ToolAnimator.Init(UserCookSpot.Tool, "CookBuff");
                }
                else {
                    ToolAnimator.Init(UserCookSpot.Tool, "Cook");
                }
            }
            else {
                ToolAnimator.Init(UserCookSpot.Tool, "Finish");
            }

            // Registered after the starting clip is chosen, so only later changes reach the
            // handlers.
            AddDisposable(PropertyWeakSubscription.Subscribe<QUARENEX.Business.UserCookSpot, QUARENEX.Business.Tool>(UserCookSpot, () => UserCookSpot.Tool, OnToolChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<QUARENEX.Business.UserCookSpot, int>(UserCookSpot, () => UserCookSpot.RemainTime, OnRemainTimeChanged));
        }

        public void OnDinerLevelChanged() {
            // Exactly one of the two objects is active. For example, DinerLevel 3 and
            // UnlockDinerLevel 5 show the locked sprite and hide the tool.
            LockedSprite.gameObject.SetActive(UserService.UserData.DinerLevel < UserCookSpot.CookSpot.UnlockDinerLevel);
            ToolAnimator.gameObject.SetActive(UserService.UserData.DinerLevel >= UserCookSpot.CookSpot.UnlockDinerLevel);
        }

        void OnToolChanged() {
            if(UserCookSpot.Tool == null) {
                ToolAnimator.PlayAnimation("None");
            }
            else {
                // A newly assigned tool is re-initialised, plays "Start" once, then loops a cook
                // clip; clearing the tool just plays "None".
                ToolAnimator.Init(UserCookSpot.Tool, "None");
                ToolAnimator.StopAnimation();
                ToolAnimator.PlayAnimation("Start");
                SoundManager.Play(UserCookSpot.Tool.SFXCook);

                if(UserCookSpot.WithMagicPowder) {
                    ToolAnimator.AppendAnimation("CookBuff", true);
                }
                else {
                    ToolAnimator.AppendAnimation("Cook", true);
                }
            }
        }

        public void OnRemainTimeChanged() {
            // "Finish" fires only when RemainTime is exactly zero and a tool is present, not on
            // other values.
            if(UserCookSpot.Tool != null && UserCookSpot.RemainTime == 0) {
                ToolAnimator.StopAnimation();
                ToolAnimator.PlayAnimation("Finish", true);
            }
        }

        public void OnCookSpotClicked() {
            // Clicks are ignored while rush or collect clips play, so a tap cannot interrupt them
            // or open the popover.
            if(ToolAnimator.CurrentAnimation == "Rush" || ToolAnimator.CurrentAnimation == "RushBuff" || ToolAnimator.CurrentAnimation == "GachaCollect") {
                return;
            }
                        
            // For cooking spots a tap plays once and then goes back to the looping cook clip; the
            // popover opens for every unblocked click.
            if(UserCookSpot.ActionType == "Cook") {
                ToolAnimator.PlayAnimation("Tap");

                if(UserCookSpot.WithMagicPowder) {
                    ToolAnimator.AppendAnimation("CookBuff", true);
                }
                else {
                    ToolAnimator.AppendAnimation("Cook", true);
                }
            }

            ViewManager.HUDView.OnCookSpotPopoverClick(UserCookSpot, false);
        }

        public void PlayRushAnimation() {
            // Nothing happens if the gems are unaffordable. Gems are deducted only after the
            // "BubbleCollectArrow" tutorial is finished, but sound, stats and animation run either
            // way.
            if(UserService.CanSpendCurrency("Gem", UserCookSpot.RushGem)) {
                if(UserService.IsTutorialFinished("BubbleCollectArrow")) {
                    UserService.SpendCurrency("Gem", UserCookSpot.RushGem);
                }
                SoundManager.Play(UserCookSpot.Tool.SFXRush);
                UserService.TrackStats("cook_rush_{0}", UserCookSpot.RushGem.ToString(), UserCookSpot.Tool.ToolType.ToLower(), string.Empty);

                if(UserCookSpot.WithMagicPowder) {
                    // The spot is rushed only when the rush clip completes, then "Finish" loops.
                    ToolAnimator.PlayAnimation("RushBuff", false, () => {
                        UserService.RushUserCookSpot(UserCookSpot);
                        ToolAnimator.AppendAnimation("Finish", true);
                    });
                }
                else {
                    ToolAnimator.PlayAnimation("Rush", false, () => {
                        UserService.RushUserCookSpot(UserCookSpot);
                        ToolAnimator.AppendAnimation("Finish", true);
                    });
                }
            }
        }

        public void PlayCollectAnimation() {
            // The blocker goes up first. CollectUserCookSpot runs only after both the clip and the
            // overlay callbacks, and its result fills the panel after it is shown.
            ViewManager.GameOverlayView.ShowBlocker();
                       
            ToolAnimator.PlayAnimation("GachaCollect", false, () => {
                ViewManager.GameOverlayView.ShowCollectRecipeOverlay(() => {
                    ViewManager.GachaRecipeResultPanelView.Show(true);
                    ViewManager.GachaRecipeResultPanelView.Init(
                        UserService.CollectUserCookSpot(UserCookSpot)
                    );
                });
            });
        }
    }
}
