/*
 * Shows one invite tier and keeps its claim controls in step with the tier's InviteState. Init
 * fills the invite count, the special frame and the reward's icon and text, then Resubscribe
 * watches InviteState through a weak property subscription and applies the current state.
 * OnInviteStateChanged shows the claim button only for CanClaim and the claimed marker only for
 * Claimed, so any other state hides both. The owning panel clears the subscription on Close and
 * calls Resubscribe again when reopened.
 */
using System.Linq;
using System.Linq.Expressions;
using Melsatra;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    /// <summary>
    /// One invite tier: the number of accepted invites it needs, the first reward of its group,
    /// and a claim button while the tier is claimable.
    /// </summary>
    public class FBInviteRewardElementView : BaseElementView
    {
        public UserFBInviteReward UserFBInviteReward { get; set; }

        public Text InviteCountText;
        public Image RewardIcon;
        public Text RewardText;
        public GameObject SpecialFrame;
        public Button ClaimButton;
        public GameObject ClaimedContainer;

        private Reward _reward;

        public void Init(UserFBInviteReward userFBInviteReward)
        {
            UpdateScrollRect();

            UserFBInviteReward = userFBInviteReward;

            InviteCountText.text = UserFBInviteReward.InviteCount.ToString();
            // SpecialFrame is an int used as a flag: any positive value shows the frame, while
            // zero or a negative value hides it.
            SpecialFrame.SetActive(UserFBInviteReward.FBInviteReward.SpecialFrame > 0);

            // Only the first reward of the group is shown, as the earn panel shows on claim.
            _reward = UserService.GetRewardList(UserFBInviteReward.FBInviteReward.RewardGroup).First();
            // First throws on an empty list, so every RewardGroup needs at least one reward.
            // Customization and Ingredient rewards look up their own sprite and name; any other
            // type goes by its name, so a RewardType of "Gem" with amount 50 gives sprite
            // "icon_gem" and the text of "GemText" followed by " x 50".
            switch (_reward.RewardType)
            {
                case "Customization":
                    RewardIcon.sprite = ViewManager.GetCustomizationSprite(_reward.RewardReferenceId);
                    // A customization shows only its CustomizationType name, with no " x " amount
                    // suffix.
                    RewardText.text = UserService.GetUIText(UserService.GetCustomization(_reward.RewardReferenceId).CustomizationType + "Text");
                    break;
                case "Ingredient":
                    var ingredient = UserService.GetIngredient(_reward.RewardReferenceId);
                    RewardIcon.sprite = ViewManager.UIAtlas.GetSprite(ingredient.Icon);
                    RewardText.text = UserService.GetUIText(ingredient.IngredientType + "Text") + " x " + _reward.RewardAmount;
                    break;
                default:
                    RewardIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + _reward.RewardType.ToLower());
                    RewardText.text = UserService.GetUIText(_reward.RewardType + "Text") + " x " + _reward.RewardAmount;
                    break;
            }

            Resubscribe();
        }

        public void Resubscribe()
        {
            // ClearDisposables drops what AddDisposable held before, so the panel's repeated calls
            // on reopening keep a single InviteState subscription.
            ClearDisposables();

            AddDisposable(
                PropertyWeakSubscription.Subscribe(
                    UserFBInviteReward,
                    () => UserFBInviteReward.InviteState,
                    OnInviteStateChanged
                )
            );
            // Applied once here, so the buttons match the state already held without waiting for a
            // change.
            OnInviteStateChanged();
        }

        public void OnInviteStateChanged()
        {
            ClaimButton.gameObject.SetActive(UserFBInviteReward.InviteState == FBInviteState.CanClaim);
            ClaimedContainer.SetActive(UserFBInviteReward.InviteState == FBInviteState.Claimed);
        }

        public void OnClaimButtonClick()
        {
            SoundManager.PlayButtonCollect();
            // Checked again on click, so a press after the state has left CanClaim only plays the
            // sound.
            if (UserFBInviteReward.InviteState == FBInviteState.CanClaim)
            {
                // The earn panel gets the same first reward shown in this row, before
                // ClaimFBInviteReward runs.
                ViewManager.EarnPanelView.Show();
                ViewManager.EarnPanelView.Init(_reward);
                UserService.ClaimFBInviteReward(UserFBInviteReward);
            }
        }
    }
}
