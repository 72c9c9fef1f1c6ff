/*
 * Shows the outcome of a batch of recipe draws one dish at a time, with a timed reveal for each.
 * Init stores the batch and calls UserService.ServeUserRecipe for every non-challenge dish up
 * front, then CheckUpdateNextRecipe fills the panel for the next dish and starts the
 * RewardAnimation coroutine. The confirm and serve buttons call CheckUpdateNextRecipe again until
 * the batch runs out; then the panel closes and opens a challenge panel or returns to the kitchen
 * scene. OnSkipAnimationButtonClick stops the coroutine and its two tracked tweens and jumps
 * straight to the end state that RewardAnimation would reach. All methods share the current dish,
 * its index and the two tween fields.
 */
namespace QUARENEX.Views
{
    using DG.Tweening;
    using QUARENEX.Business;
    using QUARENEX.Services;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    public class GachaRecipeResultPanelView : BasePanelView
    {
        /// <summary>
        /// The whole batch passed to Init; it is kept so later clicks can step through it and the
        /// close path can collect its challenge records.
        /// </summary>
        private List<GachaRecipeData> _gachaRecipeDataList;
        /// <summary>
        /// The dish on screen now. CheckUpdateNextRecipe sets it, and UpdateProgress, the coroutine
        /// and the skip handler read it.
        /// </summary>
        private GachaRecipeData _gachaRecipeData;
        public Image RotateBg;
        public Image TopBanner;
        public Text TitleText;
        public Text ChallengeTitleText;
        public Text FVGainText;
        public CanvasGroup TopChefChallengeContainer;
        public Text ChefChallengeProgressText;
        public GameObject TopEventChallengeContainer;
        public Image RecipeBackground;
        public Image RecipeBanner;
        public GameObject ShinyFrame;
        public GameObject RecipeContainer;
        public Image RecipeDish;
        public Image RecipeFlag;
        public Image RecipeIcon;
        public UIAnimator UIAnimator;
        public List<Image> RatingStarList;
        public Text ShinyDishText;
        public Text RecipeNameText;
        public CanvasGroup InfoCanvasGroup;
        public GameObject FVProgressContainer;
        public Image FVProgress;
        public Text FVProgressText;
        public GameObject GemProgressContainer;
        public Image GemProgress;
        public Text GemProgressText;
        public GameObject MagicPowderEffectContainer;
        public Image MagicPowderEffectIcon;
        public Text MagicPowderEffectText;
        public Image EffectIcon;
        public Button ConfirmButton;
        public Text ConfirmButtonText;
        public Button ServeButton;
        public Text ServeCoinText;
        public CanvasGroup RemainDishCountBubble;
        public Text RemainDishCountText;
        public Button SkipAnimationButton;
        /// <summary>
        /// Index of the next dish to show. CheckUpdateNextRecipe advances it right after starting
        /// the animation, so while a dish is on screen it is one past that dish's index.
        /// </summary>
        private int _currentIndex;
        /// <summary>
        /// Makes UIAnimator.Init run only the first time Init is called on this panel, so reopening
        /// the panel reuses the loaded skeleton.
        /// </summary>
        private bool _inited;
        /// <summary>
        /// Holds the latest tween started by the animation. Each new assignment replaces the old
        /// one, so the skip handler can only kill the newest tween in this field and in
        /// _currentTweener2.
        /// </summary>
        private Tweener _currentTweener;
        private Tweener _currentTweener2;

        public void Init(List<GachaRecipeData> gachaRecipeDataList)
        {
            // Init resets the panel for a new batch, so disposables from an earlier batch are
            // cleared before anything else.
            ClearDisposables();
            ViewManager.ShowAnimatedBackground("Yellow", 5);
            if (!_inited)
            {
                _inited = true;
                this.UIAnimator.Init("Animations/SkeletonData/UI/gacha_recipe_result_SkeletonData");
            }
            this._gachaRecipeDataList = gachaRecipeDataList;
            this._currentIndex = 0;
            // Serving happens here for the whole batch before any dish is shown; dishes tied to a
            // chef or event challenge are skipped, and those later show a confirm button instead
            // of a serve button.
            foreach (var gachaRecipeData in this._gachaRecipeDataList)
            {
                if ((gachaRecipeData.UserChefChallengeRecipe == null) && (gachaRecipeData.UserEventChallengeRecipe == null))
                {
                    UserService.ServeUserRecipe(gachaRecipeData.UserRecipe, gachaRecipeData.IsShiny);
                }
            }
            // Shows the first dish. An empty list makes this return false and leaves the panel
            // with no dish loaded.
            this.CheckUpdateNextRecipe();
            this.RefreshLanguage();
        }

        /// <summary>
        /// Returns false when no dish is left, and OnConfirmButtonClick uses that to close the
        /// panel. Otherwise it fills every static part of the panel for the dish at _currentIndex,
        /// starts RewardAnimation and advances the index. Progress bars show the From values here;
        /// the animation and UpdateProgress later move them to the To values.
        /// </summary>
        public bool CheckUpdateNextRecipe()
        {
            if (this._currentIndex < this._gachaRecipeDataList.Count)
            {
                this._gachaRecipeData = this._gachaRecipeDataList[this._currentIndex];
                if (this._gachaRecipeData.UserChefChallengeRecipe != null)
                {
                    this.TopBanner.sprite = ViewManager.UIAtlas.GetSprite("cook_banner_top_challenge");
                    // Worked example: a progress of 2 and four chef challenge entries with a
                    // non-null ChefChallengeRecipe gives the label "2/4".
                    int completedCount = this._gachaRecipeData.ChefChallengeRecipeProgress;
                    int challengeCount = Enumerable.Count<UserChefChallengeRecipe>(UserService.UserChefChallengeRecipeList, x => x.ChefChallengeRecipe != null);
                    this.ChefChallengeProgressText.text = completedCount.ToString() + "/" + challengeCount.ToString();
                }
                else if (this._gachaRecipeData.UserEventChallengeRecipe != null)
                {
                    this.TopBanner.sprite = ViewManager.UIAtlas.GetSprite("cook_banner_top_event");
                }
                else
                {
                    this.TopBanner.sprite = ViewManager.UIAtlas.GetSprite("cook_banner_top_1");
                }
                this.RecipeNameText.text = UserService.GetRecipeText("Name", this._gachaRecipeData.UserRecipe.RecipeId);
                // Enumerable.First throws if the recipe has no tag whose TagType is "Region", so
                // every recipe shown here needs one.
                this.RecipeFlag.sprite = ViewManager.UIAtlas.GetSprite(Enumerable.First<Tag>(this._gachaRecipeData.UserRecipe.TagList, x => x.TagType == "Region").Icon);
                this.RecipeIcon.sprite = ViewManager.GetRecipeSprite(this._gachaRecipeData.UserRecipe.Recipe.Icon);
                this.RecipeIcon.SetNativeSize();
                // Recipes with an EventId above zero get the event plate; all others get the
                // standard plate.
                this.RecipeDish.sprite = this._gachaRecipeData.UserRecipe.Recipe.EventId > 0 ? ViewManager.UIAtlas.GetSprite("dish_event") : ViewManager.UIAtlas.GetSprite("dish_1");
                ViewManager.UpdateRecipeIconPosition(this.RecipeIcon, null);
                this.ShinyDishText.gameObject.SetActive(this._gachaRecipeData.IsShiny);
                this.ShinyFrame.SetActive(this._gachaRecipeData.IsShiny);
                // Stars start at FromRating. RewardAnimation, or the skip handler, switches them
                // to ToRating later.
                ViewManager.UpdateStarList(this._gachaRecipeData.FromRating, this.RatingStarList, false);
                // The first and third branches do the same thing. The middle branch covers a dish
                // that earned a gem step, so it fills gems instead of FV.
                if (this._gachaRecipeData.FromRating != this._gachaRecipeData.ToRating)
                {
                    this.ChallengeTitleText.text = this.TitleText.text = UserService.GetUIText("GachaRecipeResultPanelText2");
                    this.FVGainText.text = string.Format(UserService.GetUIText("FVGainText"), this._gachaRecipeData.ToFV - this._gachaRecipeData.FromFV);
                    this.FVProgressContainer.SetActive(true);
                    this.GemProgressContainer.SetActive(false);
                    this.FVProgressText.text = this._gachaRecipeData.FromNumerator.ToString() + "/" + this._gachaRecipeData.FromDenominator.ToString();
                    // The cast to float keeps this from being integer division: 3 of 10 gives a
                    // fill of 0.3, not 0.
                    this.FVProgress.fillAmount = this._gachaRecipeData.FromNumerator / ((float)this._gachaRecipeData.FromDenominator);
                }
                else if (this._gachaRecipeData.EarnGemStep)
                {
                    this.ChallengeTitleText.text = this.TitleText.text = UserService.GetUIText("GachaRecipeResultPanelText3");
                    this.FVGainText.text = string.Empty;
                    this.FVProgressContainer.SetActive(false);
                    this.GemProgressContainer.SetActive(true);
                    this.GemProgressText.text = this._gachaRecipeData.FromNumerator.ToString() + "/" + this._gachaRecipeData.FromDenominator.ToString();
                    this.GemProgress.fillAmount = this._gachaRecipeData.FromNumerator / ((float)this._gachaRecipeData.FromDenominator);
                }
                else
                {
                    this.ChallengeTitleText.text = this.TitleText.text = UserService.GetUIText("GachaRecipeResultPanelText2");
                    this.FVGainText.text = string.Format(UserService.GetUIText("FVGainText"), this._gachaRecipeData.ToFV - this._gachaRecipeData.FromFV);
                    this.FVProgressContainer.SetActive(true);
                    this.GemProgressContainer.SetActive(false);
                    this.FVProgressText.text = this._gachaRecipeData.FromNumerator.ToString() + "/" + this._gachaRecipeData.FromDenominator.ToString();
                    this.FVProgress.fillAmount = this._gachaRecipeData.FromNumerator / ((float)this._gachaRecipeData.FromDenominator);
                }
                // This runs after the three branches above, so a new recipe's title replaces
                // whichever title they set.
                if (this._gachaRecipeData.IsNew)
                {
                    this.ChallengeTitleText.text = this.TitleText.text = UserService.GetUIText("GachaRecipeResultPanelText1");
                }
                if (this._gachaRecipeData.MagicPowderEffect != null)
                {
                    this.MagicPowderEffectContainer.SetActive(true);
                    this.MagicPowderEffectIcon.sprite = ViewManager.UIAtlas.GetSprite(this._gachaRecipeData.MagicPowderEffect.Icon);
                    string effectType = this._gachaRecipeData.MagicPowderEffect.EffectType;
                    if (effectType != null)
                    {
                        // FVBuff shows a percentage, RefundIngredient names the refunded
                        // ingredient, and ShinyDish shows fixed text. For any other type, or a
                        // null type, the container is shown with its icon but the text keeps
                        // whatever an earlier dish left in it.
                        if (!(effectType == "FVBuff"))
                        {
                            if (effectType == "RefundIngredient")
                            {
                                string refundText = UserService.GetUIText("MagicPowderRefundIngredientText");
                                refundText = refundText.Replace("[INGREDIENT_NAME]", UserService.GetOtherText("IngredientName", this._gachaRecipeData.RefundIngredientId));
                                this.MagicPowderEffectText.text = refundText;
                            }
                            else if (effectType == "ShinyDish")
                            {
                                this.MagicPowderEffectText.text = UserService.GetUIText("MagicPowderShinyDishText");
                            }
                        }
                        else
                        {
                            string addFVText = UserService.GetUIText("MagicPowderAddFVText");
                            // Amount is a fraction, so 0.25 is shown as 25 in place of the
                            // [AMOUNT] token.
                            addFVText = addFVText.Replace("[AMOUNT]", (this._gachaRecipeData.MagicPowderEffect.Amount * 100f).ToString());
                            this.MagicPowderEffectText.text = addFVText;
                        }
                    }
                }
                else
                {
                    this.MagicPowderEffectContainer.SetActive(false);
                }
                // The coroutine runs up to its first wait before StartCoroutine returns. The index
                // increment below happens before the coroutine reads _currentIndex for the
                // remaining-dish count.
                base.StartCoroutine(this.RewardAnimation());
                this._currentIndex++;
                return true;
            }
            return false;
        }



        /// <summary>
        /// Writes the final To values into whichever progress bar fits the dish: gem when
        /// EarnGemStep is set, FV otherwise. Tween completion callbacks and the skip handler call
        /// it so the bar always ends on the exact numbers, whatever the tweened counter showed
        /// last.
        /// </summary>
        public void UpdateProgress(UserRecipe userRecipe)
        {
            if (this._gachaRecipeData.EarnGemStep)
            {
                this.FVProgressContainer.SetActive(false);
                this.GemProgressContainer.SetActive(true);
                this.GemProgressText.text = this._gachaRecipeData.ToNumerator.ToString() + "/" + this._gachaRecipeData.ToDenominator.ToString();
                this.GemProgress.fillAmount = this._gachaRecipeData.ToNumerator / ((float)this._gachaRecipeData.ToDenominator);
            }
            else
            {
                this.FVProgressContainer.SetActive(true);
                this.GemProgressContainer.SetActive(false);
                this.FVProgressText.text = this._gachaRecipeData.ToNumerator.ToString() + "/" + this._gachaRecipeData.ToDenominator.ToString();
                this.FVProgress.fillAmount = this._gachaRecipeData.ToNumerator / ((float)this._gachaRecipeData.ToDenominator);
            }
        }

        /// <summary>
        /// Plays the reveal for _gachaRecipeData over a fixed timeline of waits. The first block
        /// resets every animated element to its start state, because the same panel is reused for
        /// each dish in the batch. The final layout here must match the one
        /// OnSkipAnimationButtonClick sets directly.
        /// </summary>
        private IEnumerator RewardAnimation()
        {
            this.RotateBg.color = new Color(1f, 1f, 1f, 0f);

            this.TopBanner.color = new Color(1f, 1f, 1f, 0f);
            RectTransform topBannerRect = this.TopBanner.GetComponent<RectTransform>();
            // The banner starts 200 wide and is grown later to 508 or 574, the same widths the
            // skip handler sets.
            topBannerRect.SetWidth(200f);
            this.TitleText.gameObject.SetActive(false);
            this.ChallengeTitleText.gameObject.SetActive(false);
            this.TopEventChallengeContainer.SetActive(false);
            this.TopChefChallengeContainer.alpha = 0f;
            this.FVGainText.gameObject.SetActive(false);
            RectTransform backgroundRect = this.RecipeBackground.GetComponent<RectTransform>();
            // The recipe background starts off to the right at x 890 and later slides in to -10 in
            // two steps.
            backgroundRect.anchoredPosition = new Vector2(
                890f,
                backgroundRect.anchoredPosition.y);
            this.RecipeContainer.SetActive(false);
            this.UIAnimator.PlayAnimation("None", false, null, null);
            foreach (Image ratingStar in this.RatingStarList)
            {
                ratingStar.color = new Color(1f, 1f, 1f, 0f);
            }
            CanvasGroup recipeBannerCanvasGroup = this.RecipeBanner.GetComponent<CanvasGroup>();
            recipeBannerCanvasGroup.alpha = 0f;
            this.InfoCanvasGroup.alpha = 0f;
            this.EffectIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(125f, -221f);
            this.EffectIcon.color = new Color(1f, 1f, 1f, 0f);
            this.RemainDishCountBubble.alpha = 0f;
            this.ConfirmButton.gameObject.SetActive(false);
            this.ServeButton.gameObject.SetActive(false);
            
            yield return new WaitForSeconds(0.8f);
            // The skip button appears only after the first 0.8 s wait and is hidden again at the
            // end, so skipping can only interrupt the part of the timeline that follows.
            this.SkipAnimationButton.gameObject.SetActive(true);
            SoundManager.Play("SFX_gacha_table_runner");
            this._currentTweener = backgroundRect.DOAnchorPosX(290f, 0.3f, false).SetEase( Ease.Linear);
            yield return new WaitForSeconds(0.31f);
            // The first slide, 890 to 290 in 0.3 s, is awaited for 0.31 s so it has finished
            // before the second slide, 290 to -10, starts from its end point.
            this._currentTweener = backgroundRect.DOAnchorPosX(-10f, 0.6f, false).SetEase( Ease.Linear);
            yield return new WaitForSeconds(1.5f);
            this.UIAnimator.StopAnimation();
            if (this._gachaRecipeData.IsShiny)
            {
                this.UIAnimator.PlayAnimation("ShinyTransitionIn", false, null, null);
                this.UIAnimator.AppendAnimation("ShinyLoop", true);
            }
            else
            {
                this.UIAnimator.PlayAnimation("TransitionIn", false, null, null);
                this.UIAnimator.AppendAnimation("Loop", true);
            }
            yield return new WaitForSeconds(0.45f);
            SoundManager.Play("SFX_gacha_plate");
            yield return new WaitForSeconds(0.55f);
            this._currentTweener = this.RotateBg.DOColor(new Color(1f, 1f, 1f, 0.7f), 0.2f);
            this.RecipeContainer.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            SoundManager.Play("SFX_gacha_star");
            // Stars pop one after another 0.15 s apart. Each fades in, grows from 1.2 to 1.8 and
            // shrinks back to 1 in its completion callback.
            foreach (Image ratingStar2 in this.RatingStarList)
            {
                ratingStar2.transform.localScale = Vector3.one * 1.2f;
                this._currentTweener = ratingStar2.DOColor(new Color(1f, 1f, 1f, 1f), 0.1f);
                this._currentTweener2 = ratingStar2.transform.DOScale(1.8f, 0.15f).OnComplete(delegate
                {
                    this._currentTweener2 = ratingStar2.transform.DOScale(1f, 0.2f);
                });
                yield return new WaitForSeconds(0.15f);
            }
            yield return new WaitForSeconds(1f);
            this._currentTweener = this.TopBanner.DOColor(new Color(1f, 1f, 1f, 1f), 0.2f);
            topBannerRect.anchoredPosition = new Vector2(0f, 315f);
            this._currentTweener2 = topBannerRect.DOAnchorPosY(345f, 0.2f, false);
            SoundManager.Play("SFX_gacha_top_banner");
            yield return new WaitForSeconds(0.2f);
            if (this._gachaRecipeData.UserEventChallengeRecipe != null)
            {
                // Event challenge dishes use the narrower 508-wide banner; chef challenge and
                // plain dishes use 574.
                this._currentTweener = topBannerRect.DOSizeDelta(new Vector2(508f, 128f), 0.6f, false).SetEase(Ease.OutBack, 1.5f);
            }
            else
            {
                this._currentTweener = topBannerRect.DOSizeDelta(new Vector2(574f, 128f), 0.6f, false).SetEase(Ease.OutBack, 1.5f);
            }
            yield return new WaitForSeconds(0.6f);
            if (this._gachaRecipeData.UserChefChallengeRecipe != null)
            {
                this.ChallengeTitleText.gameObject.SetActive(true);
                this._currentTweener = this.TopChefChallengeContainer.DOFade( 1f, 0.2f);
            }
            else if (this._gachaRecipeData.UserEventChallengeRecipe != null)
            {
                this.ChallengeTitleText.gameObject.SetActive(true);
                this.TopEventChallengeContainer.SetActive(true);
            }
            else
            {
                this.TitleText.gameObject.SetActive(true);
            }
            // The FV gain line is hidden only for chef challenge dishes.
            this.FVGainText.gameObject.SetActive(this._gachaRecipeData.UserChefChallengeRecipe == null);
            yield return new WaitForSeconds(0.5f);
            RectTransform recipeBannerRect = this.RecipeBanner.GetComponent<RectTransform>();
            // With From(true) the offset is relative, so the banner slides in from 20 units left
            // of where it rests while it fades in.
            this._currentTweener = recipeBannerRect.DOAnchorPosX(-20f, 0.4f, false).From<Tweener>(true).SetEase(Ease.OutBack, 1f);
            this._currentTweener2 = recipeBannerCanvasGroup.DOFade( 1f, 0.3f);
            SoundManager.Play("SFX_gacha_recipe");
            yield return new WaitForSeconds(1f);
            RectTransform infoRect = this.InfoCanvasGroup.GetComponent<RectTransform>();
            // The info block sits lower, at -210 rather than -188, when the dish has a magic
            // powder effect, which leaves room for the effect row.
            if (this._gachaRecipeData.MagicPowderEffect != null)
            {
                infoRect.anchoredPosition = new Vector2(0f, -210f);
            }
            else
            {
                infoRect.anchoredPosition = new Vector2(0f, -188f);
            }
            this._currentTweener = infoRect.DOAnchorPosX(-20f, 0.4f, false).From<Tweener>(true).SetEase(Ease.OutBack, 1f);
            this._currentTweener2 = this.InfoCanvasGroup.DOFade( 1f, 0.3f);
            SoundManager.Play("SFX_gacha_ticker");
            yield return new WaitForSeconds(0.85f);
            UserRecipe userRecipe = this._gachaRecipeData.UserRecipe;
            // Rating-up case: the FV bar fills to full, then, unless the new rating is 5, restarts
            // from zero and fills to the To ratio. beforeLevelUpPeriod splits one second by the
            // share of gained FV needed to finish the old level. For example, FromNumerator 7,
            // FromDenominator 10 and an FV gain of 5 give 3/5 = 0.6 s before the level-up and 0.4
            // s after it.
            if (this._gachaRecipeData.FromRating != this._gachaRecipeData.ToRating)
            {
                int numerator = this._gachaRecipeData.FromNumerator;
                float beforeLevelUpPeriod = (this._gachaRecipeData.FromDenominator - this._gachaRecipeData.FromNumerator) / ((float)(this._gachaRecipeData.ToFV - this._gachaRecipeData.FromFV));
                float afterLevelUpPeriod = 1f - beforeLevelUpPeriod;
                this._currentTweener = this.FVProgress.DOFillAmount(1f, beforeLevelUpPeriod - 0.01f).SetEase( Ease.Linear);
                if (this._gachaRecipeData.ToRating == 5)
                {
                    // At rating 5 there is no second fill. The counter counts up to
                    // FromDenominator, and UpdateProgress then writes the To values once it
                    // completes.
                    this._currentTweener2 = DOTween.To(() => numerator, delegate (int x)
                    {
                        this.FVProgressText.text = x.ToString() + "/" + this._gachaRecipeData.ToDenominator.ToString();
                        SoundManager.Play("SFX_exp_ticker");
                    }, this._gachaRecipeData.FromDenominator, beforeLevelUpPeriod).SetEase( Ease.Linear).OnComplete(delegate
                    {
                        this.UpdateProgress(userRecipe);
                    });
                }
                else
                {
                    this._currentTweener2 = DOTween.To(() => numerator, delegate (int x)
                    {
                        this.FVProgressText.text = x.ToString() + "/" + this._gachaRecipeData.FromDenominator.ToString();
                        SoundManager.Play("SFX_exp_ticker");
                    }, this._gachaRecipeData.FromDenominator, beforeLevelUpPeriod).SetEase( Ease.Linear).OnComplete(delegate
                    {
                        // Resetting the captured numerator makes the second counter tween's getter
                        // start from 0, so the label counts up from 0 to ToNumerator in step with
                        // the refilled bar.
                        numerator = 0;
                        this.FVProgress.fillAmount = 0f;
                        this._currentTweener = this.FVProgress.DOFillAmount(this._gachaRecipeData.ToNumerator / ((float)this._gachaRecipeData.ToDenominator), afterLevelUpPeriod).SetEase( Ease.Linear);
                        this._currentTweener2 = DOTween.To(() => numerator, delegate (int x)
                        {
                            this.FVProgressText.text = x.ToString() + "/" + this._gachaRecipeData.ToDenominator.ToString();
                        }, this._gachaRecipeData.ToNumerator, afterLevelUpPeriod).SetEase( Ease.Linear).OnComplete(delegate
                        {
                            this.UpdateProgress(userRecipe);
                        });
                    });
                }
                // The star effect starts once the first fill phase ends, so the pop lines up with
                // the bar reaching full.
                yield return new WaitForSeconds(beforeLevelUpPeriod);
                this.EffectIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_star");
                this.EffectIcon.transform.localScale = Vector3.one * 1.2f;
                this._currentTweener = this.EffectIcon.DOColor(new Color(1f, 1f, 1f, 1f), 0.1f);
                this._currentTweener2 = this.EffectIcon.transform.DOScale(1.5f, 0.15f).OnComplete(delegate
                {
                    this._currentTweener2 = this.EffectIcon.transform.DOScale(1f, 0.2f);
                });
                yield return new WaitForSeconds(0.4f);
                // ToRating is 1-based and is used to index the star list, so it must lie between 1
                // and the list size. The star icon flies to that star and then the stars switch to
                // ToRating.
                this._currentTweener = this.EffectIcon.transform.DOMove(this.RatingStarList[this._gachaRecipeData.ToRating - 1].transform.position, 0.8f, false).SetEase( Ease.OutQuad).OnComplete(delegate
                {
                    this.EffectIcon.color = new Color(1f, 1f, 1f, 0f);
                    ViewManager.UpdateStarList(this._gachaRecipeData.ToRating, this.RatingStarList, false);
                    this._currentTweener = this.RatingStarList[this._gachaRecipeData.ToRating - 1].transform.DOScale(1.5f, 0.15f).OnComplete(delegate
                    {
                        this._currentTweener = this.RatingStarList[this._gachaRecipeData.ToRating - 1].transform.DOScale(1f, 0.15f);
                    });
                });
                // Gem case: a ToNumerator of 0 means the gem step was completed this time. The bar
                // then fills to full over 0.2 s and a gem icon pops and floats up 40 units while
                // fading out. Any other ToNumerator just fills the bar to ToNumerator divided by
                // the recipe's RequireGemStep.
                yield return new WaitForSeconds(0.5f);
            }
            else if (this._gachaRecipeData.EarnGemStep)
            {
                int numerator = this._gachaRecipeData.FromNumerator;
                if (this._gachaRecipeData.ToNumerator == 0)
                {
                    this._currentTweener = this.GemProgress.DOFillAmount(1f, 0.2f).SetEase( Ease.Linear);
                    this._currentTweener2 = DOTween.To(() => numerator, delegate (int x)
                    {
                        this.GemProgressText.text = x.ToString() + "/" + userRecipe.Recipe.RequireGemStep.ToString();
                        SoundManager.Play("SFX_exp_ticker");
                    }, userRecipe.Recipe.RequireGemStep, 0.2f).SetEase( Ease.Linear).OnComplete(delegate
                    {
                        this.UpdateProgress(userRecipe);
                    });
                    yield return new WaitForSeconds(0.2f);
                    this.EffectIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_gem");
                    this.EffectIcon.transform.localScale = Vector3.one * 1.2f;
                    this._currentTweener = this.EffectIcon.DOColor(new Color(1f, 1f, 1f, 1f), 0.1f);
                    this._currentTweener2 = this.EffectIcon.transform.DOScale(1.5f, 0.15f).OnComplete(delegate
                    {
                        this._currentTweener2 = this.EffectIcon.transform.DOScale(1f, 0.2f);
                    });
                    yield return new WaitForSeconds(0.7f);
                    this._currentTweener = this.EffectIcon.transform.DOMoveY(this.EffectIcon.transform.position.y + 40f, 1f, false).SetEase( Ease.OutQuad);
                    this._currentTweener2 = this.EffectIcon.DOColor(new Color(1f, 1f, 1f, 0f), 1f);
                    yield return new WaitForSeconds(0.3f);
                }
                else
                {
                    // This fill and its label use the recipe's RequireGemStep as the divisor.
                    // UpdateProgress then overwrites them with ToNumerator and ToDenominator when
                    // the counter completes.
                    this._currentTweener = this.GemProgress.DOFillAmount(this._gachaRecipeData.ToNumerator / ((float)userRecipe.Recipe.RequireGemStep), 0.2f).SetEase( Ease.Linear);
                    this._currentTweener2 = DOTween.To(() => numerator, delegate (int x)
                    {
                        this.GemProgressText.text = x.ToString() + "/" + userRecipe.Recipe.RequireGemStep.ToString();
                        SoundManager.Play("SFX_exp_ticker");
                    }, this._gachaRecipeData.ToNumerator, 0.2f).SetEase( Ease.Linear).OnComplete(delegate
                    {
                        this.UpdateProgress(userRecipe);
                    });
                }
            }
            else
            {
                // Plain case: no rating change and no gem step, so the FV bar and its counter move
                // from the From values to the To values over 0.5 s.
                int numerator = this._gachaRecipeData.FromNumerator;
                this._currentTweener = this.FVProgress.DOFillAmount(this._gachaRecipeData.ToNumerator / ((float)this._gachaRecipeData.ToDenominator), 0.5f).SetEase( Ease.Linear);
                this._currentTweener2 = DOTween.To(() => numerator, delegate (int x)
                {
                    this.FVProgressText.text = x.ToString() + "/" + this._gachaRecipeData.ToDenominator.ToString();
                    SoundManager.Play("SFX_exp_ticker");
                }, this._gachaRecipeData.ToNumerator, 0.5f).SetEase( Ease.Linear).OnComplete(delegate
                {
                    this.UpdateProgress(userRecipe);
                });
            }
            yield return new WaitForSeconds(1f);
            yield return new WaitForSeconds(0.8f);
            // Challenge dishes were not served in Init, so they get the confirm button. Other
            // dishes get the serve button showing the coin value for the dish and its shiny state.
            if ((this._gachaRecipeData.UserChefChallengeRecipe != null) || (this._gachaRecipeData.UserEventChallengeRecipe != null))
            {
                this.ConfirmButton.gameObject.SetActive(true);
            }
            else
            {
                this.ServeCoinText.text = UserService.GetRecipeServeCoin(this._gachaRecipeData.UserRecipe.RecipeId, this._gachaRecipeData.IsShiny).ToString();
                this.ServeButton.gameObject.SetActive(true);
            }
            // _currentIndex already points past the dish on screen, so in a batch of 3 the first
            // dish reports 2 remaining and the last reports 0. The bubble then stays hidden and
            // the label switches to the OK text.
            int remainDishCount = this._gachaRecipeDataList.Count - this._currentIndex;
            if (remainDishCount > 0)
            {
                this.ConfirmButtonText.text = UserService.GetUIText("NextText");
                this.RemainDishCountText.text = remainDishCount.ToString();
                RemainDishCountBubble.DOFade( 1f, 0.1f);
            }
            else
            {
                this.ConfirmButtonText.text = UserService.GetUIText("OkayText");
            }
            this.SkipAnimationButton.gameObject.SetActive(false);
            
            yield break;
        }

        /// <summary>
        /// Shared by both buttons. If another dish is left, CheckUpdateNextRecipe shows it and
        /// nothing else happens. When the batch is done, a chef challenge entry anywhere in the
        /// batch wins over an event challenge entry. The white-out callback closes this panel and
        /// opens that challenge panel with the batch's matching challenge records in list order.
        /// With no challenge entries, the scene switches to the kitchen and may start the
        /// PreShopDialog tutorial.
        /// </summary>
        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            if( !CheckUpdateNextRecipe( ) )
            {
                if (ViewManager.TriggerEventPanelView.gameObject.activeSelf)
                {
                    ViewManager.TriggerEventPanelView.Close();
                }
                if (_gachaRecipeDataList.Any(x => x.UserChefChallengeRecipe != null))
                {
                    ViewManager.GameOverlayView.ShowWhiteOutOverlay(delegate
                    {
                        ViewManager.HideAnimatedBackground();
                        Close();
                        ViewManager.ChefChallengePanelView.Show(true);
                        ViewManager.ChefChallengePanelView.Init(_gachaRecipeDataList.Where(x => x.UserChefChallengeRecipe != null).Select(x => x.UserChefChallengeRecipe).ToList());
                    });
                }
                else if (_gachaRecipeDataList.Any(x => x.UserEventChallengeRecipe != null))
                {
                    ViewManager.GameOverlayView.ShowWhiteOutOverlay(delegate
                    {
                        ViewManager.HideAnimatedBackground();
                        Close();
                        ViewManager.EventPanelView.Show(true);
                        ViewManager.EventPanelView.Init(_gachaRecipeDataList.Where(x => x.UserEventChallengeRecipe != null).Select(x => x.UserEventChallengeRecipe).ToList());
                    });
                }
                else
                {
                    ViewManager.GameOverlayView.ShowSwitchSceneOverlay(delegate
                    {
                        ViewManager.HideAnimatedBackground();
                        Close();
                        ViewManager.ResumeMapMusic();
                        // The tutorial starts only if it has neither started nor finished, so
                        // repeated visits do not restart it.
                        if (!UserService.IsTutorialStarted("PreShopDialog") && !UserService.IsTutorialFinished("PreShopDialog"))
                        {
                            UserService.CheckStartTutorial("PreShopDialog");
                        }
                    }, "Kitchen", false);
                }
                // This runs at click time, before the overlay callbacks above have closed the
                // panel.
                ViewManager.HUDView.UpdateChefChallengeProgress();
            }
        }

        /// <summary>
        /// Does no serving of its own, because Init already called ServeUserRecipe for every
        /// non-challenge dish; it only advances or closes like the confirm button.
        /// </summary>
        public void OnServeButtonClick()
        {
            this.OnConfirmButtonClick();
        }

        /// <summary>
        /// StopAllCoroutines halts RewardAnimation wherever it is. Kill(false) stops the two
        /// tracked tweens without completing them, so their OnComplete callbacks, including
        /// UpdateProgress, do not run; this method therefore calls UpdateProgress itself. It then
        /// sets every element to the end state of RewardAnimation, and those values must stay in
        /// step with the ones used there.
        /// </summary>
        public void OnSkipAnimationButtonClick()
        {
            base.StopAllCoroutines();
            if (this._currentTweener != null && !this._currentTweener.IsComplete())
            {
                this._currentTweener.Kill(false);
            }
            if (this._currentTweener2 != null && !this._currentTweener2.IsComplete())
            {
                this._currentTweener2.Kill(false);
            }
            this.SkipAnimationButton.gameObject.SetActive(false);
            this.RotateBg.color = new Color(1f, 1f, 1f, 0f);

            this.TopBanner.color = new Color(1f, 1f, 1f, 1f);
            RectTransform topBannerRect = this.TopBanner.GetComponent<RectTransform>();
            if (this._gachaRecipeData.UserEventChallengeRecipe != null)
            {
                topBannerRect.SetWidth(508f);
            }
            else
            {
                topBannerRect.SetWidth(574f);
            }
            topBannerRect.anchoredPosition = new Vector2(0f, 345f);
            if (this._gachaRecipeData.UserChefChallengeRecipe != null)
            {
                this.ChallengeTitleText.gameObject.SetActive(true);
                this.TopChefChallengeContainer.alpha = 1f;
            }
            else if (this._gachaRecipeData.UserEventChallengeRecipe != null)
            {
                this.ChallengeTitleText.gameObject.SetActive(true);
                this.TopEventChallengeContainer.SetActive(true);
            }
            else
            {
                this.TitleText.gameObject.SetActive(true);
            }
            this.FVGainText.gameObject.SetActive(this._gachaRecipeData.UserChefChallengeRecipe == null);
            RectTransform backgroundRect = this.RecipeBackground.GetComponent<RectTransform>();
            backgroundRect.anchoredPosition = new Vector2(
                -10f,
                backgroundRect.anchoredPosition.y);
            this.RecipeContainer.SetActive(true);
            if (this._gachaRecipeData.IsShiny)
            {
                this.UIAnimator.PlayAnimation("ShinyLoop", true, null, null);
            }
            else
            {
                this.UIAnimator.PlayAnimation("Loop", true, null, null);
            }
            // Stars go straight to ToRating, since the fly-to-star step that would switch them was
            // stopped.
            ViewManager.UpdateStarList(this._gachaRecipeData.ToRating, this.RatingStarList, false);
            foreach (Image ratingStar in this.RatingStarList)
            {
                ratingStar.color = new Color(1f, 1f, 1f, 1f);
                ratingStar.transform.localScale = Vector3.one;
            }
            CanvasGroup recipeBannerCanvasGroup = this.RecipeBanner.GetComponent<CanvasGroup>();
            recipeBannerCanvasGroup.alpha = 1f;
            RectTransform recipeBannerRect = this.RecipeBanner.GetComponent<RectTransform>();
            recipeBannerRect.anchoredPosition = new Vector2(0f, recipeBannerRect.anchoredPosition.y);
            this.UpdateProgress(this._gachaRecipeData.UserRecipe);
            this.InfoCanvasGroup.alpha = 1f;
            RectTransform infoRect = this.InfoCanvasGroup.GetComponent<RectTransform>();
            if (this._gachaRecipeData.MagicPowderEffect != null)
            {
                infoRect.anchoredPosition = new Vector2(0f, -210f);
            }
            else
            {
                infoRect.anchoredPosition = new Vector2(0f, -188f);
            }
            this.EffectIcon.color = new Color(1f, 1f, 1f, 0f);
            // A completed gem step replays the gem pop here. The float and fade are delayed 0.7 s
            // to match the wait in RewardAnimation, and these tweens are not stored in the tween
            // fields.
            if (this._gachaRecipeData.EarnGemStep && this._gachaRecipeData.ToNumerator == 0)
            {
                this.EffectIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_gem");
                this.EffectIcon.transform.localScale = Vector3.one * 1.2f;
                this.EffectIcon.DOColor(new Color(1f, 1f, 1f, 1f), 0.1f);
                this.EffectIcon.transform.DOScale(1.5f, 0.15f).OnComplete(delegate
                {
                    this.EffectIcon.transform.DOScale(1f, 0.2f);
                });
                this.EffectIcon.transform.DOMoveY(this.EffectIcon.transform.position.y + 40f, 1f, false).SetEase( Ease.OutQuad).SetDelay(0.7f);
                this.EffectIcon.DOColor(new Color(1f, 1f, 1f, 0f), 1f).SetDelay(0.7f);
            }
            if ((this._gachaRecipeData.UserChefChallengeRecipe != null) || (this._gachaRecipeData.UserEventChallengeRecipe != null))
            {
                this.ConfirmButton.gameObject.SetActive(true);
            }
            else
            {
                this.ServeCoinText.text = UserService.GetRecipeServeCoin(this._gachaRecipeData.UserRecipe.RecipeId, this._gachaRecipeData.IsShiny).ToString();
                this.ServeButton.gameObject.SetActive(true);
            }
            // Same count as at the end of RewardAnimation. The bubble is zeroed first because the
            // skip may come before or after the coroutine's own reset, and the fade then brings it
            // back in.
            int remainDishCount = this._gachaRecipeDataList.Count - this._currentIndex;
            this.RemainDishCountBubble.alpha = 0f;
            if (remainDishCount > 0)
            {
                this.ConfirmButtonText.text = UserService.GetUIText("NextText");
                this.RemainDishCountText.text = remainDishCount.ToString();
                RemainDishCountBubble.DOFade( 1f, 0.1f);
            }
            else
            {
                this.ConfirmButtonText.text = UserService.GetUIText("OkayText");
            }
        }
    }
}
