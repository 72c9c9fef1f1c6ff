/*
 * Renders one level of the event reward track: the reward icon and text, a numbered level badge, a
 * claimed mark, a points counter and a progress bar segment. Resubscribe derives every state from
 * comparing this level with the user's CurrentEventRewardLevel. Levels at or below it are
 * complete, and the level just above it is the next target, which shows the points counter, an
 * arrow and the next label. The panel drives two Init/animation pairs. The Init methods force the
 * look a row had before the claim, and the coroutines then tween it to the claimed or next-target
 * state using realtime waits. ScrollToPosition moves the parent vertical layout so this row is
 * brought into view.
 */
using System.Collections;
using DG.Tweening;
using Melsatra.Data;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using QUARENEX.Business;
using Melsatra;

namespace QUARENEX.Views
{
    public class EventRewardElementView : BaseElementView
    {

        public EventReward EventReward { get; set; }

        public Image LevelFrame;
        public Text LevelText;
        public Image RewardIcon;
        public Text RewardText;
        public GameObject ProgressContainer;
        public Text ProgressText;
        public GameObject ClaimedContainer;
        public Text NextText;
        public GameObject TopFrame;
        public Image Bar;
        public Image BarProgress;
        public GameObject BarArrow;

        public void Init(EventReward eventReward)
        {
            UpdateScrollRect();

            EventReward = eventReward;

            Resubscribe();
        }

        public void Resubscribe()
        {
            // Only the first reward of the reward group is shown on the row.
            var reward = UserService.GetRewardList(EventReward.RewardGroup).First();

            switch (reward.RewardType)
            {
                case "Coin":
                case "Gem":
                case "Cash":
                case "MagicPowder":
                    // The sprite name is built from the lowercased type, e.g. "Gem" gives
                    // "icon_gem". The label key is the type plus "Text".
                    RewardIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_"+ reward.RewardType.ToLower());
            
                    RewardText.text = UserService.GetUIText(reward.RewardType + "Text") + " x " + reward.RewardAmount;
                    break;
                case "Ingredient":
                    var ingredient = UserService.GetIngredient(reward.RewardReferenceId);
                    RewardIcon.sprite = ViewManager.UIAtlas.GetSprite(ingredient.Icon);
                    
                    // The label comes from the ingredient's type rather than the reward type, and
                    // it is followed by the amount.
                    RewardText.text = UserService.GetUIText(ingredient.IngredientType + "Text") + " x " + reward.RewardAmount;
                    break;
                case "Customization":
                    RewardIcon.sprite = ViewManager.GetCustomizationSprite(reward.RewardReferenceId);
                    var customization = UserService.GetCustomization(reward.RewardReferenceId);
                    // Customization rewards show a sprite from ViewManager and a type label with
                    // no amount.
                    RewardText.text = UserService.GetUIText(customization.CustomizationType + "Text");
                    break;
            }
            
            // Level 1 has no top frame. CollectAnimation checks this to skip filling the bar.
            TopFrame.gameObject.SetActive(EventReward.Level > 1);

            ProgressContainer.SetActive(EventReward.Level == UserService.UserData.CurrentEventRewardLevel + 1);

            // Example: with CurrentEventRewardLevel 3, only the level-4 row shows the arrow and
            // "points/required" text, e.g. "120/200".
            if (EventReward.Level == UserService.UserData.CurrentEventRewardLevel + 1)
            {
                BarArrow.SetActive(true);

                ProgressContainer.SetActive(true);
                ProgressText.text = UserService.UserData.UserEventPoint + "/" + EventReward.RequireEventPoint;
            }
            else
            {
                BarArrow.SetActive(false);
                ProgressContainer.SetActive(false);
            }

            // Completed levels get the filled badge drawn as Simple. Others get the empty frame
            // drawn as Sliced, with grey digits.
            var completed = EventReward.Level <= UserService.UserData.CurrentEventRewardLevel;

            LevelFrame.sprite = ViewManager.UIAtlas.GetSprite(completed ? "event_reward_number_frame" : "event_reward_number_frame_empty");
            LevelFrame.type = completed ? Image.Type.Simple : Image.Type.Sliced;
            
            LevelText.text = EventReward.Level.ToString();
            if (!completed)
            {
                LevelText.text = "<color=#605E57>" + LevelText.text + "</color>";
            }
            
            ClaimedContainer.SetActive(completed);
            
            // The bar is a vertical scale: full height when completed, collapsed to zero
            // otherwise.
            BarProgress.transform.localScale = new Vector3(1f, completed ? 1f : 0f, 1f);
            
            NextText.gameObject.SetActive(EventReward.Level == UserService.UserData.CurrentEventRewardLevel + 1);

        }

        public void ScrollToPosition()
        {
            // Forces a layout pass first so the positions read below reflect the current layout.
            Canvas.ForceUpdateCanvases();

            var verticalLayoutGroupRectTransform = GetComponentInParent<VerticalLayoutGroup>().GetComponent<RectTransform>();
        
            var scrollRect = GetComponentInParent<ScrollRect>();
            // Stops any inertia so the scroll rect does not move the content again after it is
            // positioned.
            scrollRect.StopMovement();
            // Takes the layout's Y minus this row's Y, both in the scroll rect's local space, less
            // a fixed 71 units, and uses that as the new anchored Y of the layout.
            var posY = scrollRect.transform.InverseTransformPoint(verticalLayoutGroupRectTransform.position).y
                - scrollRect.transform.InverseTransformPoint(transform.position).y
                - 71;
            verticalLayoutGroupRectTransform.anchoredPosition = new Vector2(verticalLayoutGroupRectTransform.anchoredPosition.x, posY);
        }

        public void InitCollectAnimation()
        {
            // Resets the row to its unclaimed look even though the data already counts it as
            // claimed, so the claim can be animated.
            LevelFrame.sprite = ViewManager.UIAtlas.GetSprite("event_reward_number_frame_empty");
            LevelFrame.type = Image.Type.Sliced;
            
            LevelText.text = "<color=#605E57>" + EventReward.Level + "</color>";
            
            ProgressContainer.SetActive(true);
            // Shows the requirement as exactly met, e.g. "200/200".
            ProgressText.text = EventReward.RequireEventPoint + "/" + EventReward.RequireEventPoint;
            
            ClaimedContainer.SetActive(false);
            // Pre-scaled to 1.2 so the tween to 1 in CollectAnimation reads as the mark settling
            // in.
            ClaimedContainer.transform.localScale = Vector3.one * 1.2f;
            
            BarProgress.transform.localScale = new Vector3(1f, 0f, 1f);
        }

        public IEnumerator CollectAnimation()
        {
            // Realtime waits keep the timing independent of Time.timeScale. Each wait matches the
            // tween started just before it.
            yield return new WaitForSecondsRealtime(0.5f);

            if (TopFrame.activeSelf)
            {
                // Fills the bar segment from the previous level, only when that segment exists.
                BarProgress.transform.DOScaleY(1f, 0.3f);
                yield return new WaitForSecondsRealtime(0.3f);
            }
            
            // Pulses the badge up, swaps in the filled badge and plain digits at the peak, then
            // scales it back.
            LevelFrame.transform.DOScale(1.1f, 0.1f).SetEase(Ease.Linear);
            yield return new WaitForSecondsRealtime(0.1f);

            LevelFrame.sprite = ViewManager.UIAtlas.GetSprite("event_reward_number_frame");
            LevelFrame.type = Image.Type.Simple;
            LevelText.text = EventReward.Level.ToString();
            
            LevelFrame.transform.DOScale(1f, 0.1f).SetEase(Ease.Linear);
            yield return new WaitForSecondsRealtime(0.1f);
            
            ProgressContainer.transform.DOScale(1.1f, 0.1f).SetEase(Ease.Linear);
            yield return new WaitForSecondsRealtime(0.1f);
            
            // The progress counter is swapped for the claimed mark, which shrinks from 1.2 to 1.
            ProgressContainer.SetActive(false);
            ClaimedContainer.SetActive(true);
            ClaimedContainer.transform.DOScale(1f, 0.1f).SetEase(Ease.Linear);
            yield return new WaitForSecondsRealtime(0.1f);

            yield break;
        }

        public void InitNextAnimation()
        {
            // Lifts the arrow 70 units so NextAnimation can slide it down to its resting Y.
            BarArrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 70);
            NextText.gameObject.SetActive(false);
        }

        public IEnumerator NextAnimation()
        {
            yield return new WaitForSecondsRealtime(0.1f);

            BarArrow.GetComponent<RectTransform>().DOAnchorPosY(0.5f, 0.4f);
            // The wait runs longer than the 0.4-second slide, leaving a short pause before the
            // label pops.
            yield return new WaitForSecondsRealtime(0.6f);

            NextText.gameObject.SetActive(true);

            NextText.transform.DOScale(1.1f, 0.1f).SetEase(Ease.Linear);
            yield return new WaitForSecondsRealtime(0.1f);

            NextText.transform.DOScale(1f, 0.1f).SetEase(Ease.Linear);
            yield return new WaitForSecondsRealtime(0.1f);

            yield break;
        }
    }
}
