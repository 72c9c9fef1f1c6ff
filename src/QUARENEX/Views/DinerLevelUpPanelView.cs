/*
 * Builds and plays the diner level-up screen. Init collects every reward and unlock tied to the
 * current diner level into one list of element views, splits it into pages of six and starts the
 * RewardAnimation coroutine. The coroutine reveals the header, banner and board in a fixed timed
 * order while a blocker stops input, then shows the page buttons and the confirm button. The Prev
 * and Next handlers move between pages by switching element objects on and off. Confirm records
 * level stats, collects the reward and sends the player to an NPC intro, the pet intro or the
 * Kitchen scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Spine;
using QUARENEX.Business;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace QUARENEX.Views
{
    /// <summary>
    /// Paged panel of level-up rewards; Init must run each time it opens, because it rebuilds the
    /// element list that the animation and the page handlers read.
    /// </summary>
    public class DinerLevelUpPanelView : BasePanelView
    {
        public Image RotateBg;

        public Image TopBanner;
        public Text TopBannerText;
        public UIAnimator UIAnimator;

        public Image DinerLevelIcon;

        public Text DinerLevelText;
        public Text ChefTitleText;

        public CanvasGroup ElementContainer;
        public CanvasGroup PageCanvasGroup;

        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;

        public Button ConfirmButton;

        public Button PrevButton;
        public Button NextButton;

        /// <summary>
        /// Set on the first Init so the rank-up Spine data is loaded into UIAnimator only once per
        /// panel instance.
        /// </summary>
        private bool _inited;

        /// <summary>
        /// One-based page index; page p covers list indices (p-1)*6 up to p*6-1.
        /// </summary>
        private int _currentPage;
        private int _totalPage;

        /// <summary>
        /// Element views in display order, which also decides which page each one falls on.
        /// </summary>
        private List<DinerLevelUpElementView> _elementList = new List<DinerLevelUpElementView>();

        /// <summary>
        /// Music, background and texts are set on every open, while the one-time setup sits behind
        /// the _inited guard.
        /// </summary>
        public void Init()
        {
            SoundManager.PlayMusic("BG_restaurant");

            if (!_inited)
            {
                _inited = true;
                // do all the init at beginning
                UIAnimator.Init("Animations/SkeletonData/UI/rank_up_effect_SkeletonData");
            }

            ViewManager.ShowAnimatedBackground("Yellow", 5);

            ClearDisposables();

            DinerLevelText.text =UserService.UserData.DinerLevel.ToString();
            ChefTitleText.text = UserService.GetOtherText("ChefTitle", UserService.UserData.DinerLevel);

            // Views from an earlier opening are disposed and destroyed so they do not pile up in
            // the grid.
            foreach (var element in _elementList)
            {
                element.Dispose();
                Object.Destroy(element.gameObject);
            }

            // Rewards come first in the list, then the new-recipe counter, tools, ingredients and
            // non-default customizations, so on a long list the later kinds end up on later pages.
            _elementList =
                (from reward in UserService.GetRewardList(UserService.UserData.CurrentDinerLevel.RewardGroup) select CreateElementView(reward)).ToList();

            // Only recipes unlocked exactly at this level with EventId 0 are counted, and they
            // share one element that shows the count.
            var newRecipeCount =
                UserService.RecipeDict.Values.Count(
                    x => x.UnlockDinerLevel == UserService.UserData.DinerLevel && x.EventId == 0);
            if (newRecipeCount > 0)
            {
                _elementList.Add(CreateElementView(newRecipeCount));
            }

            var unlockToolList = UserService.ToolDict.Values.Where(x => x.UnlockDinerLevel == UserService.UserData.DinerLevel).ToList();
            foreach (var tool in unlockToolList)
            {
                _elementList.Add(CreateElementView(tool));
            }

            var unlockIngredientList =
                UserService.IngredientList.Where(x => x.UnlockDinerLevel == UserService.UserData.DinerLevel).ToList();
            foreach (var ingredient in unlockIngredientList)
            {
                _elementList.Add(CreateElementView(ingredient));
            }

            var unlockCustomizationList =
                UserService.CustomizationDict.Values.Where(x => x.UnlockDinerLevel == UserService.UserData.DinerLevel && !x.Default).ToList();
            foreach (var customization in unlockCustomizationList)
            {
                _elementList.Add(CreateElementView(customization));
            }

            // Example: 13 elements gives 13/6 = 2 plus 1 for the remainder, so 3 pages; an empty
            // list gives 0 pages.
            _currentPage = 1;
            _totalPage = (_elementList.Count/6) + (_elementList.Count%6 > 0 ? 1 : 0);

            // Both buttons stay hidden until the animation ends and only appear when there are
            // more than six elements.
            PrevButton.gameObject.SetActive(false);
            NextButton.gameObject.SetActive(false);

            RefreshLanguage();
            StartCoroutine(RewardAnimation());
        }

        /// <summary>
        /// The five CreateElementView overloads share one pattern: instantiate the prefab under the
        /// grid and hand the data to the matching Init of DinerLevelUpElementView.
        /// </summary>
        public DinerLevelUpElementView CreateElementView(Reward reward)
        {
            var go = Object.Instantiate(ElementPrefab, ElementGrid.transform);
            var view = go.GetComponent<DinerLevelUpElementView>();
            view.Init(reward);
            return view;
        }

        public DinerLevelUpElementView CreateElementView(int newRecipeCount)
        {
            var go = Object.Instantiate(ElementPrefab, ElementGrid.transform);
            var view = go.GetComponent<DinerLevelUpElementView>();
            view.Init(newRecipeCount);
            return view;
        }

        public DinerLevelUpElementView CreateElementView(Ingredient unlockIngredient)
        {
            var go = Object.Instantiate(ElementPrefab, ElementGrid.transform);
            var view = go.GetComponent<DinerLevelUpElementView>();
            view.Init(unlockIngredient);
            return view;
        }

        public DinerLevelUpElementView CreateElementView(Tool unlockTool)
        {
            var go = Object.Instantiate(ElementPrefab, ElementGrid.transform);
            var view = go.GetComponent<DinerLevelUpElementView>();
            view.Init(unlockTool);
            return view;
        }

        public DinerLevelUpElementView CreateElementView(Customization customization)
        {
            var go = Object.Instantiate(ElementPrefab, ElementGrid.transform);
            var view = go.GetComponent<DinerLevelUpElementView>();
            view.Init(customization);
            return view;
        }

        /// <summary>
        /// Uses WaitForSecondsRealtime, so the timing does not depend on Time.timeScale. The
        /// blocker shown first is only hidden near the end, so the player cannot tap anything while
        /// the reveal plays.
        /// </summary>
        private IEnumerator RewardAnimation()
        {
            ViewManager.GameOverlayView.ShowBlocker();

            // at beginning all element is invisible
            RotateBg.color = new Color(1, 1, 1, 0);
            TopBanner.color = new Color(1, 1, 1, 0);

            var topBannerRect = TopBanner.GetComponent<RectTransform>();
            // The banner starts 200 wide and later tweens to 574 by 113, which makes it look like
            // it unrolls.
            topBannerRect.SetWidth(200);
            TopBannerText.gameObject.SetActive(false);
            DinerLevelIcon.gameObject.SetActive(false);
            // The icon starts at one tenth scale so the OutBack tween from 0.1 to 1 overshoots and
            // then settles.
            DinerLevelIcon.transform.localScale = Vector3.one*0.1f;
            DinerLevelText.gameObject.SetActive(false);
            ChefTitleText.gameObject.SetActive(false);
            var chefTitleRect = ChefTitleText.GetComponent<RectTransform>();

            UIAnimator.PlayAnimation("None", false);

            ElementContainer.alpha = 0;
            PageCanvasGroup.alpha = 1;

            // Every element is hidden here; the loop further down shows them again one by one.
            var rewardRect = ElementContainer.GetComponent<RectTransform>();
            foreach (var reward in _elementList)
            {
                reward.gameObject.SetActive(false);
            }

            ConfirmButton.gameObject.SetActive(false);

            // wait 0.5s
            yield return new WaitForSecondsRealtime(0.5f);
            DinerLevelIcon.gameObject.SetActive(true);
            DinerLevelIcon.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack, 2f);
            SoundManager.Play("SFX_level_star");
            // wait 0.25s
            yield return new WaitForSecondsRealtime(0.25f);

            UIAnimator.PlayAnimation("TransitionIn", false);

            // wait 0.5s
            yield return new WaitForSecondsRealtime(0.5f);
            RotateBg.DOColor(new Color(1, 1, 1, .7f), 0.3f);
            DinerLevelText.gameObject.SetActive(true);
            yield return new WaitForSecondsRealtime(0.1f);
            ChefTitleText.gameObject.SetActive(true);
            // The title is put at y 136 and slides up to 146, so the slide starts from the same
            // spot on each open.
            chefTitleRect.anchoredPosition = new Vector2(0, 136);
            chefTitleRect.DOAnchorPosY(chefTitleRect.anchoredPosition.y + 10, 0.2f);
            yield return new WaitForSecondsRealtime(0.7f);

            TopBanner.DOColor(new Color(1, 1, 1, 1), 0.2f);
            SoundManager.Play("SFX_level_top_banner");
            // wait 0.2s
            yield return new WaitForSecondsRealtime(0.2f);
            topBannerRect.DOSizeDelta(new Vector2(574, 113), 0.6f).SetEase(Ease.OutBack, 1.5f);
            yield return new WaitForSecondsRealtime(0.6f);
            TopBannerText.gameObject.SetActive(true);
            yield return new WaitForSecondsRealtime(0.8f);

            // The board starts 200 units to the right and slides to x 0 while it fades in.
            rewardRect.anchoredPosition = new Vector2(200, rewardRect.anchoredPosition.y);
            rewardRect.DOAnchorPosX(0, 0.5f).SetEase(Ease.OutBack, 1f);
            ElementContainer.DOFade(1, 0.5f);
            SoundManager.Play("SFX_level_board");
            // wait 0.8s
            yield return new WaitForSecondsRealtime(0.8f);

            // animate in
            foreach (var rewardElement in _elementList)
            {
                // Only the first six, which make up page one, fade in one after another with 0.4 s
                // between them. The rest are switched on without a sound or fade, so they are
                // already active when the player pages forward.
                if (_elementList.IndexOf(rewardElement) < (6))
                {
                    SoundManager.Play("SFX_level_board_item");
                    rewardElement.PlayFadeInAnimation();
                    // wait 0.4s
                    yield return new WaitForSecondsRealtime(0.4f);
                }
                else
                {
                    rewardElement.gameObject.SetActive(true);
                }
            }

            // Page buttons are only needed past six elements; with six or fewer both stay hidden.
            if (_elementList.Count > 6)
            {
                yield return new WaitForSecondsRealtime(0.5f);
                UpdatePrevNextButton();
            }
            // Input comes back before the confirm button appears, so the page buttons can be used
            // during the last 1.1 s wait.
            ViewManager.GameOverlayView.HideOverlay();

            yield return new WaitForSecondsRealtime(1.1f);
            ConfirmButton.gameObject.SetActive(true);

            yield break;
        }

        private void UpdatePrevNextButton()
        {
            // Prev shows from page 2 on and Next up to the page before the last; with 3 pages,
            // page 2 shows both.
            PrevButton.gameObject.SetActive(_currentPage > 1);
            NextButton.gameObject.SetActive(_currentPage < _totalPage);
        }


        /// <summary>
        /// Steps back a page and switches on that page's six elements; for example going from page
        /// 2 to page 1 turns on indices 0 to 5.
        /// </summary>
        public void OnPrevButtonClick()
        {
            _currentPage--;
            for (var i = (_currentPage-1)*6; i < (_currentPage)*6; i++)
            {
                _elementList[i].gameObject.SetActive(true);
            }
            UpdatePrevNextButton();
            
            SoundManager.Play("SFX_page_flip");
            // The page group is set to fully transparent, then fades back in over 0.15 s after a
            // 0.25 s delay.
            PageCanvasGroup.alpha = 0f;
            PageCanvasGroup.DOFade(1, 0.15f).SetDelay(0.25f);
        }

        /// <summary>
        /// Hides the six elements of the current page before moving on. Next is only shown while
        /// _currentPage &lt; _totalPage, so the current page is always full and every index stays
        /// in range.
        /// </summary>
        public void OnNextButtonClick()
        {
            for (var i = (_currentPage - 1) * 6; i < (_currentPage) * 6; i++)
            {
                _elementList[i].gameObject.SetActive(false);
            }
            _currentPage++;
            UpdatePrevNextButton();

            SoundManager.Play("SFX_page_flip");
            PageCanvasGroup.alpha = 0f;
            PageCanvasGroup.DOFade(1, 0.15f).SetDelay(0.25f);
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // The level is formatted with D3, so level 7 becomes "007" in each stat key.
            UserService.TrackStats("level_playtime_{0}", ((long)GameTime.CurrentGameTime).ToString(),
                UserService.UserData.DinerLevel.ToString("D3"));
            UserService.TrackStats("level_coinamount_{0}", UserService.UserData.UserCoin.ToString(),
                UserService.UserData.DinerLevel.ToString("D3"));
            UserService.TrackStats("level_dishcount_{0}", UserService.UserStats.LevelDishCount.ToString(),
                UserService.UserData.DinerLevel.ToString("D3"));
            // The dish count is reset only after it has been tracked, so the stat still carries
            // this level's value.
            UserService.ResetLevelDishCount();

            // Collecting happens after the stats, so the coin stat records the balance from before
            // this level's reward is added.
            UserService.CollectDinerLevelReward();

            // we need to show Claire or Klaus Intro
            var npc =
                UserService.NpcDict.Values.FirstOrDefault(
                    x => (x.NpcId == 2 || x.NpcId == 4) && x.UnlockDinerLevel == UserService.UserData.DinerLevel);
            // Only NPCs with id 2 or 4 that unlock at exactly this level get an intro; if both
            // match, FirstOrDefault takes whichever comes first in the dictionary.
            if (npc != null)
            {
                Close();
                ViewManager.NpcIntroPanelView.Show(true);
                ViewManager.NpcIntroPanelView.Init(npc.NpcId);
            }
                // no Klaus Intro, show Pet Intro
            else if (UserService.UserData.DinerLevel == 5)
            {
                Close();
                ViewManager.PetIntroPanelView.Show(true);
                ViewManager.PetIntroPanelView.Init();
            }
                // back to Kitchen
            else
            {
                // Here the panel closes inside the overlay callback rather than straight away, so
                // it stays on screen until the scene switch overlay runs that callback.
                ViewManager.GameOverlayView.ShowSwitchSceneOverlay(() =>
                {
                    Close();
                    ViewManager.ResumeMapMusic();
                    ViewManager.HideAnimatedBackground();

                    // level 4, show tool tutorial
                    if (UserService.UserData.DinerLevel == 4 && !UserService.IsTutorialStarted("ToolIntroDialog") &&
                        !UserService.IsTutorialFinished("ToolIntroDialog"))
                        UserService.CheckStartTutorial("ToolIntroDialog");
                }, "Kitchen", false);
            }
            // These HUD refreshes run in all three branches, straight after the branch and without
            // waiting for the scene switch callback.
            ViewManager.HUDView.RefreshNewUpgradeNotice();
            ViewManager.HUDView.RefreshNewCustomizationNotice();
            ViewManager.HUDView.UpdateChefChallengeProgress();
        }
    }
}
