/*
 * Acts as the hub through which gameplay code reaches the scene's views. It holds inspector
 * references to the map, the HUD, dozens of panels and three sprite atlases, and offers shared
 * helpers for sprites, colored text, localized descriptions and text wrapping. Startup runs
 * InitLoadingScreen, then Init, which calls InitHUD to cache the user data before any startup
 * panel is chosen. Callers add panels to a display list as they open and remove them as they
 * close, and OnBackButtonClick treats the last entry as the topmost panel when deciding what the
 * back button does. User state and localized text come from a UserService that is resolved lazily
 * on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Melsatra;

using QUARENEX.Business;
using QUARENEX.Services;
using QUARENEX.Views;

namespace QUARENEX.Managers
{
    public class ViewManager : MonoBehaviour
    {
        // HELPER VARIABLES

        QUARENEX.Business.UserData _userData;
        /// <summary>
        /// Backing field for the UserService property; stays null until that property is first
        /// read. The _userData field above stays null until InitHUD runs, so anything that reads it
        /// must come after InitHUD.
        /// </summary>
        UserService _UserService;

        // ATLAS

        [Header("Atlas")]
        public Atlas UIAtlas;
        /// <summary>
        /// Supplies kitchen background icons, looked up with an "icon_" prefix, and every other
        /// customization sprite that isn't taken from UIAtlas; see GetCustomizationSprite.
        /// </summary>
        public Atlas DecorationAtlas;
        /// <summary>
        /// Looked up by recipe icon name in GetRecipeSprite, which also expects a "recipe_dummy"
        /// sprite here as its fallback.
        /// </summary>
        public Atlas RecipeAtlas;

        // WORLD VIEWS

        [Header("World Views")]
        public QUARENEX.Views.MapView MapView;

        // UI VIEWS

        [Header("UI Views")]
        public QUARENEX.Views.AnimatedBackgroundView AnimatedBackgroundView;
        /// <summary>
        /// Besides its own panel, supplies the current menu type, the edit menu container, the
        /// SoundManager and the FacebookService that other methods here read through it.
        /// </summary>
        public QUARENEX.Views.HUDView HUDView;
        public QUARENEX.Views.PlayerSkillPanelView PlayerSkillPanelView;
        public QUARENEX.Views.ToolPanelView ToolPanelView;
        public QUARENEX.Views.BoosterPanelView BoosterPanelView;
        public QUARENEX.Views.RecipeIndexPanelView RecipeIndexPanelView;
        public QUARENEX.Views.RecipePanelView RecipePanelView;
        public QUARENEX.Views.IngredientPanelView IngredientPanelView;
        public QUARENEX.Views.AchievementPanelView AchievementPanelView;
        public QUARENEX.Views.ShopPanelView ShopPanelView;
        public QUARENEX.Views.ShopGachaPanelView ShopGachaPanelView;
        public QUARENEX.Views.DecorationPanelView DecorationPanelView;
        public QUARENEX.Views.PlayerCustomizationPanelView PlayerCustomizationPanelView;
        public QUARENEX.Views.OptionPanelView OptionPanelView;
        public QUARENEX.Views.SettingPanelView SettingPanelView;
        public QUARENEX.Views.ServerMailPanelView ServerMailPanelView;
        public QUARENEX.Views.StoreProductPanelView StoreProductPanelView;
        public QUARENEX.Views.RecipeProgressPanelView RecipeProgressPanelView;
        public QUARENEX.Views.GachaRecipePanelView GachaRecipePanelView;
        public QUARENEX.Views.SelectToolPanelView SelectToolPanelView;
        public QUARENEX.Views.TriggerEventPanelView TriggerEventPanelView;
        public QUARENEX.Views.TriggerEventResultPanelView TriggerEventResultPanelView;
        public QUARENEX.Views.EventPanelView EventPanelView;
        public QUARENEX.Views.EventRecipePanelView EventRecipePanelView;
        public QUARENEX.Views.EventRewardPanelView EventRewardPanelView;
        public QUARENEX.Views.GachaRecipeResultPanelView GachaRecipeResultPanelView;
        public QUARENEX.Views.ChefChallengePanelView ChefChallengePanelView;
        public QUARENEX.Views.ChefChallengeBubbleView ChefChallengeBubbleView;
        public QUARENEX.Views.ShopSlotPanelView ShopSlotPanelView;
        public QUARENEX.Views.BuyCustomizationPanelView BuyCustomizationPanelView;
        public QUARENEX.Views.BuyBoosterPanelView BuyBoosterPanelView;
        public QUARENEX.Views.BuyToolPanelView BuyToolPanelView;
        public QUARENEX.Views.NotEnoughGemPanelView NotEnoughGemPanelView;
        public QUARENEX.Views.EarnPanelView EarnPanelView;
        public QUARENEX.Views.DinerLevelMaxPanelView DinerLevelMaxPanelView;
        public QUARENEX.Views.IngredientFullPanelView IngredientFullPanelView;
        public QUARENEX.Views.DinerLevelUpPanelView DinerLevelUpPanelView;
        public QUARENEX.Views.RecipeDetailPanelView RecipeDetailPanelView;
        public QUARENEX.Views.ChefChallengeRecipeDetailPanelView ChefChallengeRecipeDetailPanelView;
        public QUARENEX.Views.FBInviteRewardPanelView FBInviteRewardPanelView;
        public QUARENEX.Views.FBConnectPanelView FBConnectPanelView;
        public QUARENEX.Views.FBSavePanelView FBSavePanelView;
        public QUARENEX.Views.FBRestorePanelView FBRestorePanelView;
        public QUARENEX.Views.AlertPanelView AlertPanelView;
        public QUARENEX.Views.YesNoAlertPanelView YesNoAlertPanelView;
        public QUARENEX.Views.InfoPanelView InfoPanelView;
        public QUARENEX.Views.ProfilePanelView ProfilePanelView;
        public QUARENEX.Views.StarterPackPanelView StarterPackPanelView;
        public QUARENEX.Views.EventPackPanelView EventPackPanelView;
        public QUARENEX.Views.RewardDetailPanelView RewardDetailPanelView;
        public QUARENEX.Views.NoAdsPanelView NoAdsPanelView;
        public QUARENEX.Views.FoodQuizPanelView FoodQuizPanelView;
        public QUARENEX.Views.FoodQuizResultPanelView FoodQuizResultPanelView;
        public QUARENEX.Views.ChefChallengeTransitionOverlayView ChefChallengeTransitionOverlayView;
        public QUARENEX.Views.WhatsNewPanelView WhatsNewPanelView;
        /// <summary>
        /// Serves as the back button's fallback whenever no more specific action applies, and is
        /// toggled closed when back is pressed while it is open; see OnBackButtonClick.
        /// </summary>
        public QUARENEX.Views.QuitGamePanelView QuitGamePanelView;
        public QUARENEX.Views.CreatePlayerPanelView CreatePlayerPanelView;
        public QUARENEX.Views.PetIntroPanelView PetIntroPanelView;
        public QUARENEX.Views.NpcIntroPanelView NpcIntroPanelView;
        public QUARENEX.Views.RateUsPanelView RateUsPanelView;
        public QUARENEX.Views.LoadingTextView LoadingTextView;
        /// <summary>
        /// While this view reports IsShowing, OnBackButtonClick ignores the back button entirely.
        /// </summary>
        public QUARENEX.Views.LoadingScreenView LoadingScreenView;
        public QUARENEX.Views.CloudActionPanelView CloudActionPanelView;
        /// <summary>
        /// When its TransitionOverlay is active, the back button opens the quit prompt instead of
        /// acting on any panel.
        /// </summary>
        public QUARENEX.Views.GameOverlayView GameOverlayView;
        public QUARENEX.Views.PassIAPPanelView PassIAPPanelView;

        // TUTORIAL

        [Header("Tutorial")]
        public QUARENEX.Views.TutorialListView TutorialListView;

        // Controls
        public UserService UserService
        {
            get
            {
                // Resolved on first read and cached, so later reads reuse the same instance; a
                // null result would simply be resolved again on the next read.
                if (_UserService == null)
                {
                    _UserService = Melsatra.SC.Resolve<UserService>();
                }

                return _UserService;
            }
        }

        // Execute
        public void InitLoadingScreen()
        {
            // The view is activated and then initialized; Init later dismisses it through
            // PlayCloseAnimation.
            LoadingScreenView.gameObject.SetActive(true);
            LoadingScreenView.Init();
        }

        /// <summary>
        /// Only activates these three containers; their Init calls happen later in InitHUD.
        /// </summary>
        public void ShowSpawnPoolParentViews()
        {
            HUDView.gameObject.SetActive(true);
            GameOverlayView.gameObject.SetActive(true);
            TutorialListView.gameObject.SetActive(true);
        }

        public void Init(IList<int> previousVersion)
        {
            MapView.Init();
            // InitHUD must run before the checks below because it is what loads _userData; reading
            // ShowDinerLevelUp first would dereference a null field.
            InitHUD();
            LoadingScreenView.PlayCloseAnimation();

            // At most one startup panel opens, chosen in priority order: diner level-up, then a
            // completable chef challenge, then the what's-new panel when no tutorial is active.
            // With a pending level-up and a completable challenge, for example, only the level-up
            // panel shows.
            if (_userData.ShowDinerLevelUp == true)
            {
                DinerLevelUpPanelView.Show(true);
                DinerLevelUpPanelView.Init();
            }
            else if (UserService.CanCompleteChefChallenge() == true)
            {
                ChefChallengePanelView.Show(true);
                ChefChallengePanelView.Init(null);
            }
            else if (UserService.HasTutorialActivated() == false)
            {
                WhatsNewPanelView.Show(false);
                WhatsNewPanelView.Init();
            }

            // Stores the running version under a PlayerPrefs key on every startup, overwriting the
            // previous value.
            PlayerPrefs.SetString("quarenex_app_version", ProjectApplicationDetails.CurrentDetails.ApplicationVersion);
            // Applies the current language to the four views that RefreshLanguage covers, after
            // the startup panels are set up.
            RefreshLanguage();
        }

        public void InitHUD()
        {
            // Re-reads the user data from the service on each call, so Init and later readers see
            // the current object.
            _userData = UserService.UserData;
            HUDView.Init();
            GameOverlayView.Init();
            TutorialListView.Init();

            // Show Name required
            if (string.IsNullOrEmpty(_userData.Name) == true)
            {
                // Null and empty names both count as missing, so the create-player panel opens;
                // during Init it can open alongside a startup panel chosen afterward.
                CreatePlayerPanelView.Show(true);
                CreatePlayerPanelView.Init();
            }
        }

        public bool IsKitchenMap()
        {
            // Reflects only the kitchen container's own active flag (activeSelf), not whether its
            // parents are active.
            return MapView.KitchenContainer.activeSelf;
        }

        public void ResumeMapMusic()
        {
            // Restarts the kitchen background track through the HUD's sound manager;
            // OnStoreProductPanelClosed calls it when nothing else covers the map.
            HUDView.SoundManager.PlayMusic("BG_kitchen");
        }

        public void ShowAnimatedBackground(string colorCode, int depth = 0)
        {
            // Passes straight through; within this class depth 3 is used for the store panel, 2
            // for decorations and 0 for the skill, tool and booster panels.
            AnimatedBackgroundView.ShowAnimatedBackground(colorCode, depth);
        }

        public void HideAnimatedBackground()
        {
            AnimatedBackgroundView.HideAnimatedBackground();
        }

        public void OnStoreProductPanelShown()
        {
            // Returns the HUD to the kitchen menu unless it is in edit or upgrade mode, which are
            // left as they are.
            if (HUDView.CurrentMenuType != "Edit" && HUDView.CurrentMenuType != "Upgrade")
            {
                HUDView.ToggleMenu("Kitchen", false);
            }

            // Each of these panels is closed only if it is currently active, so none of them stays
            // open under the store panel.
            if (AchievementPanelView.gameObject.activeSelf == true)
            {
                AchievementPanelView.Close();
            }

            if (ProfilePanelView.gameObject.activeSelf == true)
            {
                ProfilePanelView.Close();
            }

            if (RecipeIndexPanelView.gameObject.activeSelf == true)
            {
                RecipeIndexPanelView.Close();
            }

            if (RecipePanelView.gameObject.activeSelf == true)
            {
                RecipePanelView.Close();
            }

            if (IngredientPanelView.gameObject.activeSelf == true)
            {
                IngredientPanelView.Close();
            }

            if (OptionPanelView.gameObject.activeSelf == true)
            {
                OptionPanelView.Close();
            }

            if (SettingPanelView.gameObject.activeSelf == true)
            {
                SettingPanelView.Close();
            }

            // Blue at depth 3 is the highest depth this class passes; OnStoreProductPanelClosed
            // later restores the background for whatever is still open.
            ShowAnimatedBackground("Blue", 3);
        }

        public void OnStoreProductPanelClosed()
        {
            // Restores the background for the panel still open beneath the store. The checks run
            // in order: purple at depth 0 for the skill, tool or booster panels, then blue at
            // depth 2 for decorations.
            if (PlayerSkillPanelView.gameObject.activeSelf == true || ToolPanelView.gameObject.activeSelf == true || BoosterPanelView.gameObject.activeSelf == true)
            {
                ShowAnimatedBackground("Purple", 0);
            }
            else if (DecorationPanelView.gameObject.activeSelf == true)
            {
                ShowAnimatedBackground("Blue", 2);
            }
            else
            {
                // With none of those panels open, the background is removed. Kitchen music resumes
                // only if the HUD is not in edit mode and neither shop panel is open.
                HideAnimatedBackground();
                if (HUDView.CurrentMenuType != "Edit" && ShopPanelView.gameObject.activeSelf == false && ShopGachaPanelView.gameObject.activeSelf == false)
                {
                    ResumeMapMusic();
                }
            }
        }

        // Customization

        public Sprite GetCustomizationSprite(int customizationId)
        {
            // The switch on CustomizationType picks both the atlas and the sprite name. A kitchen
            // background with icon "wall" is looked up as "icon_wall" in DecorationAtlas. Player
            // hat, head and body icons come from UIAtlas unchanged, and every other type uses its
            // plain icon name in DecorationAtlas.
            Customization customization = UserService.GetCustomization(customizationId);

            switch (customization.CustomizationType)
            {
                case "KitchenBackground":
                    return DecorationAtlas.GetSprite("icon_" + customization.Icon);
                case "PlayerHat":
                case "PlayerHead":
                case "PlayerBody":
                    return UIAtlas.GetSprite(customization.Icon);
                default:
                    return DecorationAtlas.GetSprite(customization.Icon);
            }
        }

        // Sprite

        public Sprite GetRecipeSprite(string recipeIcon)
        {
            // Falls back to the "recipe_dummy" sprite when the atlas returns null for the icon, so
            // callers get a placeholder unless the dummy is missing too.
            Sprite visibleRecipe = RecipeAtlas.GetSprite(recipeIcon);
            return visibleRecipe != null ? visibleRecipe : RecipeAtlas.GetSprite("recipe_dummy");
        }

        public void UpdateRecipeIconPosition(Image recipeIcon, Image recipeMaskOutline = null)
        {
            RectTransform recipeRT = recipeIcon.GetComponent<RectTransform>();
            // Shifts the icon vertically by 70 minus the sprite's pivot y, which is measured in
            // pixels; a pivot y of 50 gives an offset of 20. The mask outline gets the negated
            // value (-20 here) and so moves by the same amount in the opposite direction.
            recipeRT.anchoredPosition = new Vector2(0.0f, 70.0f - recipeIcon.sprite.pivot.y);

            if (recipeMaskOutline != null)
            {
                RectTransform recipeMaskOutlineRT = recipeMaskOutline.GetComponent<RectTransform>();
                recipeMaskOutlineRT.anchoredPosition = new Vector2(0.0f, recipeIcon.sprite.pivot.y - 70.0f);
            }
        }

        /// <summary>
        /// Always sets exactly five stars, so starList needs at least five entries. Star i is
        /// filled when value is at least i: with value 3, stars one to three are filled and four
        /// and five are empty. Values of 0 or less give all empty stars and 5 or more give all
        /// filled. isAchievement only switches to the achievement sprite set.
        /// </summary>
        public void UpdateStarList(int value, List<Image> starList, bool isAchievement = false)
        {
            // Update star list
            if (isAchievement == false)
            {
                for (int i = 1; i <= 5; i++)
                {
                    starList[i - 1].sprite = UIAtlas.GetSprite(value >= i ? "icon_star" : "icon_star_empty");
                }
            }
            else
            {
                for (int i = 1; i <= 5; i++)
                {
                    starList[i - 1].sprite = UIAtlas.GetSprite(value >= i ? "achievement_icon_star" : "achievement_icon_star_empty");
                }
            }
        }

        // Text

        public void UpdateRarityText(Text text, int rarity)
        {
            // Rarity 1 to 3 maps to the common, rare and epic colors. Any other value keeps the
            // text's current color but still sets the localized rarity label.
            switch (rarity)
            {
                case 1:
                    {
                        text.color = TextColor.Common;
                        break;
                    }
                case 2:
                    {
                        text.color = TextColor.Rare;
                        break;
                    }
                case 3:
                    {
                        text.color = TextColor.Epic;
                        break;
                    }
            }

            text.text = UserService.GetOtherText("Rarity", rarity);
        }

        public void UpdateRarityColor(Text text, int recipeRarity)
        {
            // Uses the same color mapping as UpdateRarityText but leaves the text content
            // untouched.
            switch (recipeRarity)
            {
                case 1:
                    {
                        text.color = TextColor.Common;
                        break;
                    }
                case 2:
                    {
                        text.color = TextColor.Rare;
                        break;
                    }
                case 3:
                    {
                        text.color = TextColor.Epic;
                        break;
                    }
            }
        }

        public void UpdateCurrencyText(Text text, string currencyType)
        {
            // Any other currency type leaves the color unchanged.
            switch (currencyType)
            {
                case "Coin":
                    {
                        text.color = TextColor.Coin;
                        break;
                    }
                case "Gem":
                    {
                        text.color = TextColor.Gem;
                        break;
                    }
                case "Cash":
                    {
                        text.color = TextColor.Cash;
                        break;
                    }
                case "MagicPowder":
                    {
                        text.color = TextColor.MagicPowder;
                        break;
                    }
            }
        }

        public void UpdateBuyCurrencyText(Text text, string currencyType)
        {
            // The buy variant has no MagicPowder case, so that currency keeps whatever color the
            // text already has.
            switch (currencyType)
            {
                case "Coin":
                    {
                        text.color = TextColor.CoinBuy;
                        break;
                    }
                case "Gem":
                    {
                        text.color = TextColor.GemBuy;
                        break;
                    }
                case "Cash":
                    {
                        text.color = TextColor.CashBuy;
                        break;
                    }
            }
        }

        public string GetPlayerSkillDescription(UserPlayerSkill userPlayerSkill, bool showNext = false)
        {
            // The localized template holds [AMOUNT] and [PERCENTAGE] placeholders, and the
            // percentage is the amount times 100, so an amount of 0.25 shows as 25.
            string description = UserService.GetOtherText("PlayerSkillDescription", userPlayerSkill.PlayerSkillId);

            // The current level is used only when it exists and showNext is false. Otherwise the
            // next level is read, so it must be non-null in that branch.
            if (userPlayerSkill.CurrentPlayerSkillLevel != null && showNext == false)
            {
                description = description.Replace("[AMOUNT]", userPlayerSkill.CurrentPlayerSkillLevel.Amount.ToString());
                description = description.Replace("[PERCENTAGE]", (userPlayerSkill.CurrentPlayerSkillLevel.Amount * 100.0f).ToString());
            }
            else
            {
                description = description.Replace("[AMOUNT]", userPlayerSkill.NextPlayerSkillLevel.Amount.ToString());
                description = description.Replace("[PERCENTAGE]", (userPlayerSkill.NextPlayerSkillLevel.Amount * 100.0f).ToString());
            }

            return description;
        }

        public string GetCustomizationDescription(UserCustomization userCustomization)
        {
            // Uses the same placeholder substitution as the skill description, with the bonus
            // taken from the customization's definition; a BonusAmount of 0.5 shows 50 for
            // [PERCENTAGE].
            string description = UserService.GetOtherText("CustomizationDescription", userCustomization.CustomizationId);
            description = description.Replace("[AMOUNT]", userCustomization.Customization.BonusAmount.ToString());
            description = description.Replace("[PERCENTAGE]", (userCustomization.Customization.BonusAmount * 100.0f).ToString());

            return description;
        }

        public string GetBoosterDescription(Booster booster)
        {
            // Only the first reward in the booster's reward group feeds the text, and First throws
            // if the group has no rewards.
            Reward reward = UserService.GetRewardList(booster.RewardGroup).First();

            string description = UserService.GetOtherText("BoosterDescription", booster.BoosterId);
            // Hours and days are integer divisions of the duration in seconds, so they truncate:
            // 90000 seconds gives 25 hours and 1 day. [TIME] gets the formatted duration from
            // Converters.UnitTimerText instead.
            int hour = reward.RewardDuration / (60 * 60);
            int day = reward.RewardDuration / (60 * 60 * 24);
            description = description.Replace("[HOUR]", hour.ToString());
            description = description.Replace("[DAY]", day.ToString());
            description = description.Replace("[AMOUNT]", reward.RewardAmount.ToString());
            description = description.Replace("[TIME]", Converters.UnitTimerText(reward.RewardDuration, true, 2));

            return description;
        }

        public string GetBuffDescription(int buffId, int buffDuration)
        {
            string description = UserService.GetOtherText("BuffDescription", buffId);
            // Uses the same truncating arithmetic as the booster text, plus minutes: 5400 seconds
            // gives 1 hour, 0 days and 90 minutes.
            int hour = buffDuration / (60 * 60);
            int day = buffDuration / (60 * 60 * 24);
            description = description.Replace("[HOUR]", hour.ToString());
            description = description.Replace("[DAY]", day.ToString());
            description = description.Replace("[MINUTE]", (buffDuration / 60).ToString());
            description = description.Replace("[TIME]", Converters.UnitTimerText(buffDuration, true, 2));

            return description;
        }

        public void CheckCanSpendCurrency(string currencyType, int currencyAmount, Action successCallback)
        {
            // The callback runs only when the service allows the spend; this method spends nothing
            // itself. A gem shortfall opens the not-enough-gems panel with the requested amount,
            // while a shortfall in any other currency does nothing visible.
            if (UserService.CanSpendCurrency(currencyType, currencyAmount))
            {
                successCallback();
            }
            else if (currencyType == "Gem")
            {
                NotEnoughGemPanelView.Show(true);
                NotEnoughGemPanelView.Init(currencyAmount);
            }
        }

        public string GetTweenerText(Text textField, string originalText)
        {
            // Normalizes line breaks before measuring. Double breaks of each style become a
            // paragraph marker first, so that removing single breaks cannot destroy them. Single
            // breaks are then removed with no space inserted, and the markers become
            // Environment.NewLine. For example, "A\r\nB\r\n\r\nC" becomes "AB", a newline, then
            // "C".
            string formattedText = originalText.Replace("\r\n\r\n", "[NEW_LINE]");
            formattedText = formattedText.Replace("\r\n", string.Empty);
            formattedText = formattedText.Replace("\r\r", "[NEW_LINE]");
            formattedText = formattedText.Replace("\r", string.Empty);
            formattedText = formattedText.Replace("\n\n", "[NEW_LINE]");
            formattedText = formattedText.Replace("\n", string.Empty);
            formattedText = formattedText.Replace("[NEW_LINE]", Environment.NewLine);

            // Force text update to regenerate lines
            textField.text = formattedText;
            // Forcing the canvas update makes the text generator lay out the new text, so its line
            // data matches the field's current width and wrapping.
            Canvas.ForceUpdateCanvases();

            formattedText = string.Empty;
            List<string> linesText = new List<string>();
            // Rebuilds the string from the laid-out lines, trimming trailing whitespace from each
            // and joining them with explicit newlines, so the wrapping chosen by the layout
            // becomes part of the returned text.
            for (int i = 0; i < textField.cachedTextGenerator.lines.Count; i++)
            {
                // Get current line start idx & end idx
                int line_start_idx = textField.cachedTextGenerator.lines[i].startCharIdx;
                // A line ends where the next one starts; the last line runs to the end of the
                // text.
                int line_end_idx = (i == textField.cachedTextGenerator.lines.Count - 1) ? textField.text.Length : textField.cachedTextGenerator.lines[i + 1].startCharIdx;

                // Get line length
                int line_length = line_end_idx - line_start_idx;

                // Get line text
                linesText.Add(textField.text.Substring(line_start_idx, line_length));

                // Get line text without trailing of whitespace and add new line
                formattedText += textField.text.Substring(line_start_idx, line_length).TrimEnd();
                if (i < textField.cachedTextGenerator.lines.Count - 1)
                {
                    formattedText += Environment.NewLine;
                }
            }

            // The field is cleared before returning, and the caller decides when to display the
            // wrapped text.
            textField.text = string.Empty;
            return formattedText;
        }

        // DISPLAY PANEL

        private List<BasePanelView> _DisplayPanelList;
        /// <summary>
        /// Created on first access. Works as a stack of open panels: entries are appended when
        /// added, and OnBackButtonClick acts only on the last one.
        /// </summary>
        private List<BasePanelView> DisplayPanelList
        {
            get
            {
                if (_DisplayPanelList == null)
                {
                    _DisplayPanelList = new List<BasePanelView>();
                }
                return _DisplayPanelList;
            }
        }

        public void AddToDisplayPanelList(BasePanelView basePanelView)
        {
            // There is no duplicate check, so adding the same panel twice leaves two entries.
            DisplayPanelList.Add(basePanelView);
        }

        public void RemoveFromDisplayPanelList(BasePanelView basePanelView)
        {
            // List.Remove drops only the first matching entry and does nothing if the panel isn't
            // listed.
            DisplayPanelList.Remove(basePanelView);
        }

        public bool HasDisplayPanel()
        {
            return DisplayPanelList.Count > 0;
        }

        // BACK

        public void OnBackButtonClick()
        {
            // Checks run in strict priority order and only the first match acts: loading screen,
            // open quit prompt, transition overlay, player creation, active tutorial, topmost
            // listed panel, edit menu, and finally the quit prompt. A showing loading screen
            // swallows the press entirely.
            if (LoadingScreenView != null && LoadingScreenView.IsShowing())
            {
                // Do nothing
            }
            else if (QuitGamePanelView.gameObject.activeSelf == true)
            {
                // Pressing back while the quit prompt is open dismisses it, so back toggles the
                // prompt.
                QuitGamePanelView.Close();
            }
            else if (GameOverlayView.TransitionOverlay.activeSelf == true)
            {
                QuitGamePanelView.Init();
                QuitGamePanelView.Show(true);
            }
            else if (CreatePlayerPanelView != null && CreatePlayerPanelView.IsShowing())
            {
                QuitGamePanelView.Init();
                QuitGamePanelView.Show(true);
            }
            else if (UserService.HasTutorialActivated() == true)
            {
                // During a tutorial, back advances the current step when it shows an NPC bubble
                // and otherwise toggles the quit prompt. The display list is not consulted while a
                // tutorial is active.
                TutorialView currentTutorialView = TutorialListView.GetComponentInChildren<TutorialView>();
                if (currentTutorialView != null && currentTutorialView.NpcBubble != null)
                {
                    currentTutorialView.OnContinueButtonClick();
                }
                else if (QuitGamePanelView.gameObject.activeSelf == true)
                {
                    QuitGamePanelView.Close();
                }
                else
                {
                    QuitGamePanelView.Init();
                    QuitGamePanelView.Show(true);
                }
            }
            else if (DisplayPanelList.Count > 0)
            {
                // Only the most recently added panel is handled. Many panels close an open inner
                // container first and close the whole panel only on a second press. Panels that
                // can only be left through a confirm button show the quit prompt while that button
                // is hidden.
                int lastIndex = DisplayPanelList.Count - 1;

                if (DisplayPanelList[lastIndex] == EarnPanelView)
                {
                    EarnPanelView.OnConfirmButtonClick();
                }
                else if (DisplayPanelList[lastIndex] == FoodQuizResultPanelView)
                {
                    // While the confirm button is hidden, back does nothing on this panel.
                    if (FoodQuizResultPanelView.ConfirmButton.gameObject.activeSelf == true)
                    {
                        FoodQuizResultPanelView.OnConfirmButtonClick();
                    }
                }
                else if (DisplayPanelList[lastIndex] == TriggerEventResultPanelView)
                {
                    TriggerEventResultPanelView.OnCollectButtonClick();
                }
                else if (DisplayPanelList[lastIndex] == PlayerSkillPanelView)
                {
                    if (PlayerSkillPanelView.UpgradeContainer.activeSelf == true)
                    {
                        PlayerSkillPanelView.OnCloseUpgradeContainerButtonClick();
                    }
                    else
                    {
                        PlayerSkillPanelView.OnCloseButtonClick();
                    }
                }
                else if (DisplayPanelList[lastIndex] == RecipeIndexPanelView)
                {
                    if (RecipeIndexPanelView.EventElementGrid.gameObject.activeSelf == true)
                    {
                        RecipeIndexPanelView.OnBackButtonClick();
                    }
                    else
                    {
                        RecipeIndexPanelView.OnCloseButtonClick();
                    }
                }
                else if (DisplayPanelList[lastIndex] == IngredientPanelView)
                {
                    if (IngredientPanelView.UpgradeContainer.activeSelf == true)
                    {
                        IngredientPanelView.OnCloseUpgradeContainerButtonClick();
                    }
                    else
                    {
                        IngredientPanelView.OnCloseButtonClick();
                    }
                }
                else if (DisplayPanelList[lastIndex] == DecorationPanelView)
                {
                    DecorationPanelView.OnBackButtonClick();
                }
                else if (DisplayPanelList[lastIndex] == ShopGachaPanelView)
                {
                    // Inner containers are closed one at a time in this order. With none open,
                    // back shows the quit prompt rather than closing the gacha panel.
                    if (ShopGachaPanelView.GachaGuideContainer.activeSelf == true)
                    {
                        ShopGachaPanelView.OnCloseGachaGuideButtonClick();
                    }
                    else if (ShopGachaPanelView.PatternContainer.activeSelf == true)
                    {
                        ShopGachaPanelView.OnClosePatternContainerClick();
                    }
                    else if (ShopGachaPanelView.RetryContainer.activeSelf == true)
                    {
                        ShopGachaPanelView.OnCloseRetryButtonClick();
                    }
                    else if (ShopGachaPanelView.ResultContainer.activeSelf == true)
                    {
                        ShopGachaPanelView.OnConfirmResultButtonClick();
                    }
                    else
                    {
                        QuitGamePanelView.Init();
                        QuitGamePanelView.Show(true);
                    }
                }
                else if (DisplayPanelList[lastIndex] == RecipePanelView)
                {
                    RecipePanelView.OnBackButtonClick();
                }
                else if (DisplayPanelList[lastIndex] == GachaRecipePanelView)
                {
                    if (GachaRecipePanelView.DishInfoContainer.activeSelf == true)
                    {
                        GachaRecipePanelView.OnCloseDishInfoContainerButtonClick();
                    }
                    else if (GachaRecipePanelView.MagicPowderInfoContainer.activeSelf == true)
                    {
                        GachaRecipePanelView.OnCloseMagicPowderInfoContainerButtonClick();
                    }
                    else if (GachaRecipePanelView.ToolContainer.activeSelf == true)
                    {
                        GachaRecipePanelView.OnCloseToolContainerButtonClick();
                    }
                    else
                    {
                        GachaRecipePanelView.OnCloseButtonClick();
                    }
                }
                else if (DisplayPanelList[lastIndex] == GachaRecipeResultPanelView)
                {
                    if (GachaRecipeResultPanelView.ConfirmButton.gameObject.activeSelf == true)
                    {
                        GachaRecipeResultPanelView.OnConfirmButtonClick();
                    }
                    else if (GachaRecipeResultPanelView.ServeButton.gameObject.activeSelf == true)
                    {
                        GachaRecipeResultPanelView.OnServeButtonClick();
                    }
                    else
                    {
                        QuitGamePanelView.Init();
                        QuitGamePanelView.Show(true);
                    }
                }
                else if (DisplayPanelList[lastIndex] == ChefChallengeBubbleView)
                {
                    ChefChallengeBubbleView.OnContinueButtonClick();
                }
                else if (DisplayPanelList[lastIndex] == ChefChallengePanelView)
                {
                    // While the challenge can't be completed, back closes the reward container
                    // first and then the panel. When it can be completed, back completes it only
                    // if both the complete container and the complete button are showing, and
                    // otherwise does nothing.
                    if (UserService.CanCompleteChefChallenge() == false)
                    {
                        if (ChefChallengePanelView.ChallengeRewardContainer.activeSelf == true)
                        {
                            ChefChallengePanelView.OnCloseChallengeRewardButtonClick();
                        }
                        else
                        {
                            ChefChallengePanelView.OnCloseButtonClick();
                        }
                    }
                    else if (ChefChallengePanelView.CompleteContainer.gameObject.activeSelf == true && ChefChallengePanelView.CompleteButton.gameObject.activeSelf == true)
                    {
                        ChefChallengePanelView.OnCompleteButtonClick();
                    }
                }
                else if (DisplayPanelList[lastIndex] == DinerLevelUpPanelView)
                {
                    if (DinerLevelUpPanelView.ConfirmButton.gameObject.activeSelf == true)
                    {
                        DinerLevelUpPanelView.OnConfirmButtonClick();
                    }
                    else
                    {
                        QuitGamePanelView.Init();
                        QuitGamePanelView.Show(true);
                    }
                }
                else if (DisplayPanelList[lastIndex] == WhatsNewPanelView)
                {
                    if (WhatsNewPanelView.WhatsNewContainer.activeSelf == true)
                    {
                        WhatsNewPanelView.OnCloseWhatsNewButtonClick();
                    }
                    else
                    {
                        WhatsNewPanelView.OnCloseButtonClick();
                    }
                }
                else if (DisplayPanelList[lastIndex] == TriggerEventPanelView)
                {
                    if (TriggerEventPanelView.ConfirmButton.gameObject.activeSelf == true)
                    {
                        TriggerEventPanelView.OnConfirmButtonClick();
                    }
                    else
                    {
                        QuitGamePanelView.Init();
                        QuitGamePanelView.Show(true);
                    }
                }
                else if (DisplayPanelList[lastIndex] == FBConnectPanelView)
                {
                    if (FBConnectPanelView.ConnectContainer.activeSelf == true)
                    {
                        FBConnectPanelView.OnCloseButtonClick();
                    }
                    else
                    {
                        FBConnectPanelView.OnConfirmButtonClick();
                    }
                }
                else if (DisplayPanelList[lastIndex] == FoodQuizPanelView ||
                    DisplayPanelList[lastIndex] == PetIntroPanelView ||
                    DisplayPanelList[lastIndex] == ChefChallengeTransitionOverlayView)
                {
                    // Back never closes these three panels; it opens the quit prompt instead.
                    QuitGamePanelView.Init();
                    QuitGamePanelView.Show(true);
                }
                else if (DisplayPanelList[lastIndex] == NpcIntroPanelView)
                {
                    if (NpcIntroPanelView.ConfirmButton.gameObject.activeSelf == true)
                    {
                        NpcIntroPanelView.OnConfirmButtonClick();
                    }
                    else
                    {
                        QuitGamePanelView.Init();
                        QuitGamePanelView.Show(true);
                    }
                }
                else if (DisplayPanelList[lastIndex] == CloudActionPanelView)
                {
                    // Back is ignored while the close button is hidden.
                    if (CloudActionPanelView.CloseButton.gameObject.activeSelf)
                    {
                        CloudActionPanelView.OnCloseButtonClick();
                    }
                }
                else if (DisplayPanelList[lastIndex] == SettingPanelView)
                {
                    if (SettingPanelView.LanguageContainer.activeSelf == true)
                    {
                        SettingPanelView.OnCloseLanguageButtonClick();
                    }
                    else
                    {
                        SettingPanelView.OnCloseButtonClick();
                    }
                }
                else
                {
                    // Any other panel is closed through its BasePanelView close handler.
                    DisplayPanelList[lastIndex].OnCloseButtonClick();
                }
            }
            else if (HUDView.EditMenuContainer.activeSelf == true)
            {
                // With no listed panel, an open edit menu is closed before the quit prompt is
                // considered.
                HUDView.OnCloseEditMenuButtonClick();
            }
            else
            {
                QuitGamePanelView.Init();
                QuitGamePanelView.Show(true);
            }
        }

        public void OpenFacebookLink()
        {
        }

        /// <summary>
        /// Each of these link methods opens a fixed address through Application.OpenURL and leaves
        /// the choice of app or browser to the platform.
        /// </summary>
        public void OpenTTBLink()
        {
            // For IOS and Android
            Application.OpenURL("https://links.example/promo-one?pid=quarenex");
        }

        public void OpenEVLLink()
        {
            // For IOS and Android
            Application.OpenURL("https://links.example/promo-two?pid=quarenex");
        }

        public void OpenREDLink()
        {
            // For IOS and Android
            Application.OpenURL("https://links.example/promo-three?pid=quarenex");
        }

        public void OpenMTDLink()
        {
            // For IOS and Android
            Application.OpenURL("https://links.example/promo-four?pid=quarenex");
        }

        public void OpenAppLink()
        {
            // For IOS and Android
            Application.OpenURL("market://details?id=APP_PACKAGE_ID");
        }

        public void SendSupportMail()
        {
            string to = "support@studio.example";
            // The subject prefix is already percent-encoded and is concatenated as is; only the
            // application name goes through EscapeURL.
            string subject = "Support%20For%20" + EscapeURL(Melsatra.ApplicationDetails.CurrentDetails.IosInfo.ApplicationName);

            string fbId = HUDView.FacebookService.GetFbId();

            // An empty id is left as it is; a non-empty one is encoded with
            // CommonUIFunction.EncodeString before it goes into the Code field.
            if (fbId != string.Empty)
            {
                fbId = CommonUIFunction.EncodeString(fbId);
            }

            // Placeholder {6} is the newline between fields and {7} is the encoded id; the block
            // carries the UTC time, skin name, version, device identifier, device model and
            // operating system.
            string ExtraInformation = string.Format("--------DO NOT DELETE!--------{6} UTC Time:{0}{6} Game:{1}{6} Version:{2}{6} Reference ID:{3}{6}{4}  OS:{5}{6} Code:{7}{6}--------DO NOT DELETE!--------{6}",
                                                    DateTime.UtcNow.ToUniversalTime(),
                                                    Melsatra.ApplicationDetails.CurrentDetails.SkinName,
                                                    Melsatra.ApplicationDetails.CurrentDetails.ApplicationVersion, 	// App Data
                                                    SystemInfo.deviceUniqueIdentifier, 		                        // Device ID
                                                    SystemInfo.deviceModel,			                                // Device Model
                                                    SystemInfo.operatingSystem,                                     // OS Data
                                                    Environment.NewLine,
                                                    fbId
                                                );

            // The whole body is escaped once, so its newlines travel as percent codes inside the
            // mailto link.
            string desc = EscapeURL(ExtraInformation + "Dear Melsatra, " + Environment.NewLine);
            Debug.Log("mailto:" + to + "?subject=" + subject + "&body=" + desc);
            Application.OpenURL("mailto:" + to + "?subject=" + subject + "&body=" + desc);
        }

        private string EscapeURL(string url)
        {
            return WWW.EscapeURL(url).Replace("+", "%20");
        }

        public void ShowLoadingText(bool show)
        {
            // Showing re-initializes the view each time; hiding goes through Close.
            if (show == true)
            {
                LoadingTextView.Show(true);
                LoadingTextView.Init();
            }
            else
            {
                LoadingTextView.Close();
            }
        }

        public void RefreshLanguage()
        {
            // Only these four views are refreshed; other panels are not updated by this call.
            HUDView.RefreshLanguage();
            OptionPanelView.RefreshLanguage();
            SettingPanelView.RefreshLanguage();
            GameOverlayView.RefreshLanguage();
        }
    }
}
