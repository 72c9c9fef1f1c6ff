/*
 * Shows one recipe's details: name, region flag, icon, ingredient and tool icons, rating stars,
 * price, and progress toward the next rating or gem step. Init takes the recipe plus optional
 * chef- or event-challenge wrappers, drops earlier subscriptions, fills the fixed fields, and
 * subscribes to hint and hint-timer changes so those parts update live. Prev and Next ask
 * whichever recipe list panel is active (event or regular) for the neighbouring recipe and re-run
 * Init with it. Buying a hint spends a configured gem amount through
 * ViewManager.CheckCanSpendCurrency.
 */
using System;
using System.Collections.Generic;
using QUARENEX.Business;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace QUARENEX.Views
{
    /// <summary>
    /// Recipe detail panel view.
    /// </summary>
    public class RecipeDetailPanelView : BasePanelView
    {
        #region Private Properties

        /// <summary>
        /// Both challenge wrappers below are null outside challenges; whether either is set decides
        /// between the locked container and the timed hint container.
        /// </summary>
        private UserRecipe _userRecipe;
        private UserChefChallengeRecipe _userChefChallengeRecipe;
        private UserEventChallengeRecipe _userEventChallengeRecipe;

        #endregion

        #region UI Properties

        public Image RecipeDish;
        public Image RecipeFlag;
        public Image RecipeIcon;
        public Text RegionText;
        public Text RecipeNameText;
        public List<Image> RatingStarList;

        public GameObject LockedContainer;
        public GameObject IngredientContainer;
        public GameObject RushShowHintContainer;
        public GameObject UnlockedContainer;

        public Image IngredientIcon1;
        public Image IngredientIcon2;
        public Image ToolIcon;
        public Text ShowHintRemainTimeText;
        public Text ShowHintGemAmountText;
        public Text RecipePriceText;

        public GameObject FVProgressContainer;
        public Text FVProgressText;
        public Image FVProgress;

        public GameObject GemProgressContainer;
        public Text GemProgressText;
        public Image GemProgress;

        public Button PrevButton;
        public Button NextButton;

        #endregion
        
        private bool _inited = false;
        /// <summary>
        /// Gem cost of a hint, read from general config on the first Init only.
        /// </summary>
        private int _showHintGem;

        public void Init (UserRecipe userRecipe, bool showPrevNext = true, UserChefChallengeRecipe userChefChallengeRecipe = null, UserEventChallengeRecipe userEventChallengeRecipe = null)
        {
            // Drops the subscriptions to the previously shown recipe, so it no longer updates this
            // view.
            ClearDisposables ();

            if (!_inited) {
                _inited = true;
                _showHintGem = (int)UserService.GetGeneralConfig ("ShowHintGem");
                ShowHintGemAmountText.text = _showHintGem.ToString ();
            }

            _userRecipe = userRecipe;
            _userChefChallengeRecipe = userChefChallengeRecipe;
            _userEventChallengeRecipe = userEventChallengeRecipe;

            // Uses the first tag of type Region for the flag and region name; First throws if the
            // recipe has no such tag.
            var tag = _userRecipe.TagList.First (x => x.TagType == "Region");
            RecipeNameText.text = UserService.GetRecipeText ("Name", _userRecipe.RecipeId);
            RegionText.text = UserService.GetOtherText ("TagName", tag.TagId);
            RecipeFlag.sprite = ViewManager.UIAtlas.GetSprite (tag.Icon);
            RecipeIcon.sprite = ViewManager.GetRecipeSprite (_userRecipe.Recipe.Icon);
            RecipeIcon.SetNativeSize ();
            ViewManager.UpdateRecipeIconPosition (RecipeIcon);
            UnlockedContainer.SetActive (_userRecipe.IsUnlocked);

            // Ingredient and tool icons use level 1 of each type.
            var ingredient1 = UserService.GetIngredient (_userRecipe.Ingredient1.IngredientType, 1);
            var ingredient2 = UserService.GetIngredient (_userRecipe.Ingredient2.IngredientType, 1);
            IngredientIcon1.sprite = ViewManager.UIAtlas.GetSprite (ingredient1.Icon);
            IngredientIcon2.sprite = ViewManager.UIAtlas.GetSprite (ingredient2.Icon);

            var tool = UserService.GetTool (_userRecipe.Recipe.ToolType, 1);
            ToolIcon.sprite = ViewManager.UIAtlas.GetSprite (tool.Icon);

            // The subscription calls OnShowHintChanged whenever ShowHint changes, and the direct
            // call sets the initial state.
            AddDisposable (PropertyWeakSubscription.Subscribe (_userRecipe, () => _userRecipe.ShowHint, OnShowHintChanged));
            OnShowHintChanged ();

            // When both wrappers are given, the chef challenge takes precedence and only its timer
            // is subscribed.
            if (_userChefChallengeRecipe != null) {
                AddDisposable (PropertyWeakSubscription.Subscribe (_userChefChallengeRecipe, () => _userChefChallengeRecipe.ShowHintRemainTime, OnShowHintRemainTimeChanged));
                OnShowHintRemainTimeChanged ();
            } else if (_userEventChallengeRecipe != null) {
                AddDisposable (PropertyWeakSubscription.Subscribe (_userEventChallengeRecipe, () => _userEventChallengeRecipe.ShowHintRemainTime, OnShowHintRemainTimeChanged));
                OnShowHintRemainTimeChanged ();
            }

            UpdateProgress ();
            RefreshPrevNextButton (showPrevNext);
            RefreshLanguage ();
        }

        /// <summary>
        /// Ingredients show once the recipe is unlocked or hinted. For a locked, unhinted recipe,
        /// the plain locked container shows outside challenges and the timed hint container shows
        /// inside one; otherwise both are hidden.
        /// </summary>
        private void OnShowHintChanged ()
        {
            IngredientContainer.SetActive (_userRecipe.ShowHint || _userRecipe.IsUnlocked);

            LockedContainer.SetActive (!_userRecipe.IsUnlocked && !_userRecipe.ShowHint && _userChefChallengeRecipe == null && _userEventChallengeRecipe == null);
            RushShowHintContainer.SetActive (!_userRecipe.IsUnlocked && !_userRecipe.ShowHint && (_userChefChallengeRecipe != null || _userEventChallengeRecipe != null));
        }

        private void OnShowHintRemainTimeChanged ()
        {
            // Uses the same precedence as Init: the chef wrapper's time wins when both are set.
            if (_userChefChallengeRecipe != null) {
                ShowHintRemainTimeText.text = Converters.UnitTimerText (_userChefChallengeRecipe.ShowHintRemainTime, true);
            } else if (_userEventChallengeRecipe != null) {
                ShowHintRemainTimeText.text = Converters.UnitTimerText (_userEventChallengeRecipe.ShowHintRemainTime, true);
            }
        }

        public void UpdateProgress ()
        {
            // Hides any tag info overlay left open from the ingredient or tool buttons.
            ViewManager.GameOverlayView.HideOverlay ();
            RecipePriceText.gameObject.SetActive (_userRecipe.IsUnlocked);
            RecipePriceText.text = Converters.ShortenNumberText (UserService.GetRecipeServeCoin (_userRecipe.RecipeId, false));

            ViewManager.UpdateStarList (_userRecipe.Rating, RatingStarList);
            // Locked recipes show no progress. Unlocked recipes show FV progress while a next
            // rating exists, and gem-step progress at the last rating.
            if (!_userRecipe.IsUnlocked) {
                FVProgressContainer.SetActive (false);
                GemProgressContainer.SetActive (false);
            } else if (_userRecipe.NextRecipeRating != null) {
                FVProgressContainer.SetActive (true);
                GemProgressContainer.SetActive (false);
                // Progress is measured within the current tier. For example, with current
                // RequireFV 100, next 250 and FV 160, the text is 60/150 and the fill is 0.4.
                FVProgressText.text = (_userRecipe.FV - _userRecipe.CurrentRecipeRating.RequireFV).ToString () + "/" + (_userRecipe.NextRecipeRating.RequireFV - _userRecipe.CurrentRecipeRating.RequireFV).ToString ();
                FVProgress.fillAmount = (_userRecipe.FV - _userRecipe.CurrentRecipeRating.RequireFV) / (float)(_userRecipe.NextRecipeRating.RequireFV - _userRecipe.CurrentRecipeRating.RequireFV);
            } else {
                FVProgressContainer.SetActive (false);
                GemProgressContainer.SetActive (true);
                // For example, GemStep 2 of RequireGemStep 5 shows 2/5 and fills 0.4.
                GemProgressText.text = _userRecipe.GemStep.ToString () + "/" + _userRecipe.Recipe.RequireGemStep.ToString ();
                GemProgress.fillAmount = _userRecipe.GemStep / (float)(_userRecipe.Recipe.RequireGemStep);
            }
        }

        public void OnIngredient1ButtonClick ()
        {
            SoundManager.PlayButtonGeneral ();
            // Places the overlay at the icon's world position, titled by the UI text keyed by the
            // ingredient type plus Text.
            ViewManager.GameOverlayView.ShowTagInfoOverlay (IngredientIcon1.transform.position, 
                                                            UserService.GetUIText (_userRecipe.Ingredient1.IngredientType + "Text"), 
                                                            UserService.GetUIText ("IngredientText"));
        }

        public void OnIngredient2ButtonClick ()
        {
            SoundManager.PlayButtonGeneral ();
            ViewManager.GameOverlayView.ShowTagInfoOverlay (IngredientIcon2.transform.position, 
                                                            UserService.GetUIText (_userRecipe.Ingredient2.IngredientType + "Text"), 
                                                            UserService.GetUIText ("IngredientText"));
        }

        public void OnToolButtonClick ()
        {
            SoundManager.PlayButtonGeneral ();
            ViewManager.GameOverlayView.ShowTagInfoOverlay (ToolIcon.transform.position, 
                                                            UserService.GetUIText (_userRecipe.Recipe.ToolType + "Text"), 
                                                            UserService.GetUIText ("ToolText"));
        }

        public void OnShowHintButtonClick ()
        {
            SoundManager.PlayButtonGeneral ();
            // Runs only if the spend is allowed: it spends the gems, then asks UserService to show
            // the hint. Any resulting ShowHint change reaches OnShowHintChanged through the
            // subscription.
            ViewManager.CheckCanSpendCurrency ("Gem", _showHintGem, () => {
                UserService.SpendGem (_showHintGem);
                UserService.ShowHintUserRecipe (_userRecipe);
                return;
            });
        }

        public void OnPrevButtonClick ()
        {
            SoundManager.PlayButtonGeneral ();
            // Whether the event recipe panel is active decides which list supplies the neighbour.
            // Re-running Init this way drops any challenge wrappers and keeps Prev/Next enabled.
            if (ViewManager.EventRecipePanelView.gameObject.activeSelf) {
                Init (ViewManager.EventRecipePanelView.GetPrevRecipe (_userRecipe));
            } else {
                Init (ViewManager.RecipePanelView.GetPrevRecipe (_userRecipe));
            }
        }

        public void OnNextButtonClick ()
        {
            SoundManager.PlayButtonGeneral ();
            if (ViewManager.EventRecipePanelView.gameObject.activeSelf) {
                Init (ViewManager.EventRecipePanelView.GetNextRecipe (_userRecipe));
            } else {
                Init (ViewManager.RecipePanelView.GetNextRecipe (_userRecipe));
            }
        }

        /// <summary>
        /// With showPrevNext false both buttons hide. Otherwise each button shows only if the
        /// active list reports a neighbour in that direction.
        /// </summary>
        private void RefreshPrevNextButton (bool showPrevNext)
        {
            if (showPrevNext) {
                if (ViewManager.EventRecipePanelView.gameObject.activeSelf) {
                    PrevButton.gameObject.SetActive (ViewManager.EventRecipePanelView.HasPrevRecipe (_userRecipe));
                    NextButton.gameObject.SetActive (ViewManager.EventRecipePanelView.HasNextRecipe (_userRecipe));
                } else {
                    PrevButton.gameObject.SetActive (ViewManager.RecipePanelView.HasPrevRecipe (_userRecipe));
                    NextButton.gameObject.SetActive (ViewManager.RecipePanelView.HasNextRecipe (_userRecipe));
                }
            } else {
                PrevButton.gameObject.SetActive (false);
                NextButton.gameObject.SetActive (false);
            }
        }
    }
}
