/*
 * One row of the achievement list. Init locates the enclosing scroll view and sets the icon and
 * how many star slots exist. It then subscribes to the achievement's Amount and Level, so the
 * progress bar, reward line, stars and buttons repaint as those values change. The panel calls
 * Resubscribe again on each reopen, after clearing the subscriptions on close. Collecting
 * re-checks eligibility before showing the earn panel and handing the reward to UserService.
 */
using QUARENEX.Business;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Melsatra;

namespace QUARENEX.Views
{
    public class AchievementElementView : BaseElementView
    {
        public Image AchievementIcon;
        public List<Image> LevelStarList;
        public Image RewardIcon;
        public Text RewardAmountText;
        public Text AchievementDescriptionText;
        public Image Progress;
        public Text ProgressText;
        public GameObject RewardContainer;
        public Button CollectButton;
        public GameObject LevelMaxContainer;

        public UserAchievement UserAchievement { get; set; }

        public void Init(UserAchievement userAchievement)
        {
            UpdateScrollRect();
            
            UserAchievement = userAchievement;

            AchievementIcon.sprite = ViewManager.UIAtlas.GetSprite(UserAchievement.Achievement.Icon);
            AchievementIcon.SetNativeSize();
            // Star slots shown equal the number of AchievementList entries sharing this
            // AchievementType. LevelStarList must hold at least five entries, and any count beyond
            // five gets no extra slot.
            var levelMax = UserService.AchievementList.Count(x => x.AchievementType == UserAchievement.AchievementType);
            for (int i = 0; i < 5; i++)
            {
                LevelStarList[i].gameObject.SetActive(i < levelMax);
            }

            Resubscribe();
        }

        public void Resubscribe()
        {
            AddDisposable(PropertyWeakSubscription.Subscribe(UserAchievement, () => UserAchievement.Amount, OnAmountChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserAchievement, () => UserAchievement.Level, OnLevelChanged));
            // Paints the current state right away rather than waiting for a change.
            OnLevelChanged();
        }

        public void OnAmountChanged()
        {
            UpdateProgress();
            UpdateContainer();
        }

        public void OnLevelChanged()
        {
            AchievementDescriptionText.text = UserService.GetOtherText("AchievementDescription", UserAchievement.Achievement.AchievementId);
            RewardIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + UserAchievement.Achievement.RewardCurrencyType.ToLower());
            RewardAmountText.text = UserAchievement.Achievement.RewardCurrencyAmount.ToString();
            ViewManager.UpdateStarList(UserAchievement.Level, LevelStarList, true);
            UpdateProgress();
            UpdateContainer();
        }

        private void UpdateProgress()
        {
            // At or past the target, both sides show the target and the bar stays full. Below it,
            // 30 of 120 shows 30/120 with fill 0.25.
            if (UserAchievement.Amount >= UserAchievement.Achievement.Amount)
            {
                ProgressText.text = UserAchievement.Achievement.Amount.ShortenNumberText() + "/" + UserAchievement.Achievement.Amount.ShortenNumberText();
                Progress.fillAmount = 1f;
            }
            else
            {
                ProgressText.text = UserAchievement.Amount.ShortenNumberText() + "/" + UserAchievement.Achievement.Amount.ShortenNumberText();
                Progress.fillAmount = UserAchievement.Amount / (float)UserAchievement.Achievement.Amount;
            }
        }

        private void UpdateContainer()
        {
            var showCollectButton = UserService.CanCollectUserAchievementReward(UserAchievement);
            CollectButton.gameObject.SetActive(showCollectButton);
            // The reward line shows while Level is below the achievement's Level; the max badge
            // shows only when they are equal.
            RewardContainer.SetActive(UserAchievement.Level < UserAchievement.Achievement.Level);
            LevelMaxContainer.SetActive(UserAchievement.Level == UserAchievement.Achievement.Level);
        }

        public void OnCollectButtonClick()
        {
            SoundManager.PlayButtonCollect();
            // Checked again because the button can be stale. Reward type and amount are read for
            // the earn panel before CollectUserAchievementReward runs.
            if (UserService.CanCollectUserAchievementReward(UserAchievement))
            {
                ViewManager.EarnPanelView.Show();
                ViewManager.EarnPanelView.Init(UserAchievement.Achievement.RewardCurrencyType, UserAchievement.Achievement.RewardCurrencyAmount);
                UserService.CollectUserAchievementReward(UserAchievement);
            }
        }
    }
}
