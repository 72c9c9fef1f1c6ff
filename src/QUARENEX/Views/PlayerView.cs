/*
 * Dresses the kitchen chef from three customization spots and runs his walk loop. Init reads the
 * head, body and hat spots, loads the skeleton and subscribes to each spot's CustomizationId, so
 * any change dresses him again, then restarts Walk from the given spot. Walk alternates an idle
 * rest of RestTime with a linear tween to the next waypoint. Because _currentWaypoint moves on
 * only after a full walk, a walk cut short by OnDisable resumes from the waypoint it set out from.
 */
using System.Collections;
using DG.Tweening;
using QUARENEX.Business;
using Melsatra;
using UnityEngine;

namespace QUARENEX.Views {
    /// <summary>
    /// The chef walking in the kitchen: wears the player's head, body and hat, and walks from
    /// waypoint to waypoint as MapView.GetNextWaypoint picks them, resting between walks.
    /// </summary>
    public class PlayerView : BaseView {
        public PlayerAnimator PlayerAnimator;
        /// <summary>
        /// Seconds spent idle before each look for a next waypoint, including after a look that
        /// found none.
        /// </summary>
        public float RestTime = 2f;
        /// <summary>
        /// World units per second; a waypoint 3 units away takes 3 / 1.5 = 2 seconds.
        /// </summary>
        public float WalkSpeed = 1.5f;

        public UserCustomizationSpot PlayerHead { get; set; }
        public UserCustomizationSpot PlayerBody { get; set; }
        public UserCustomizationSpot PlayerHat { get; set; }

        private Transform _currentWaypoint;
        private Tweener _walkTween;

        public void Init(Transform spot) {
            PlayerHead = UserService.GetUserCustomizationSpot("PlayerHead");
            PlayerBody = UserService.GetUserCustomizationSpot("PlayerBody");
            PlayerHat = UserService.GetUserCustomizationSpot("PlayerHat");

            // Loaded before the subscriptions and UpdatePlayerSkin below, which put skins on this
            // skeleton.
            PlayerAnimator.Init("Animations/SkeletonData/Player/player_SkeletonData");

            // Clearing first keeps repeated Init calls from stacking subscriptions on the three
            // spots.
            ClearDisposables();
            AddDisposable(PropertyWeakSubscription.Subscribe(PlayerHead, () => PlayerHead.CustomizationId, UpdatePlayerSkin));
            AddDisposable(PropertyWeakSubscription.Subscribe(PlayerBody, () => PlayerBody.CustomizationId, UpdatePlayerSkin));
            AddDisposable(PropertyWeakSubscription.Subscribe(PlayerHat, () => PlayerHat.CustomizationId, UpdatePlayerSkin));
            // Applied once now, so the chef is dressed before any spot changes.
            UpdatePlayerSkin();

            _currentWaypoint = spot;
            // Ends any Walk started by an earlier Init or by OnEnable, so only one loop moves the
            // transform.
            StopAllCoroutines();
            StartCoroutine(Walk());
        }

        public void UpdatePlayerSkin() {
            PlayerAnimator.UpdatePlayerSkin(PlayerHead.CustomizationId, PlayerBody.CustomizationId, PlayerHat.CustomizationId);
        }

        /// <summary>
        /// Hiding the chef stops the walk; shown again, he starts over from the last waypoint he
        /// reached.
        /// </summary>
        private void OnEnable() {
            if (_currentWaypoint != null) {
                StartCoroutine(Walk());
            }
        }

        private void OnDisable() {
            // Kill(false) stops the tween where it is, without jumping to its end, so the chef can
            // be left partway along a path.
            if (_walkTween != null) {
                _walkTween.Kill(false);
            }
        }

        private IEnumerator Walk() {
            // Snapping to the waypoint also undoes a partial move left by a killed tween.
            transform.position = _currentWaypoint.position;

            while (true) {
                // Idle is started only when not already playing, so a rest that found no waypoint
                // does not restart it.
                if (PlayerAnimator.CurrentAnimation != "Idle") {
                    PlayerAnimator.PlayAnimation("Idle", true);
                }
                yield return new WaitForSeconds(RestTime);

                // No next waypoint means no station is busy enough, so the chef rests again.
                var nextWaypoint = ViewManager.MapView.GetNextWaypoint(_currentWaypoint);
                if (nextWaypoint == null) continue;

                // The facing follows whether the target lies left of the chef's current x.
                PlayerAnimator.FlipAnimation(nextWaypoint.position.x < transform.position.x);
                PlayerAnimator.PlayAnimation("Walk", true);

                // A target at the chef's own position gives a zero duration, so that move ends at
                // once.
                var duration = Vector3.Distance(transform.position, nextWaypoint.position) / WalkSpeed;
                _walkTween = transform.DOMove(nextWaypoint.position, duration).SetEase(Ease.Linear);
                // The wait matches the tween's own duration; only then does _currentWaypoint move
                // on.
                yield return new WaitForSeconds(duration);

                _currentWaypoint = nextWaypoint;
            }
        }
    }
}
