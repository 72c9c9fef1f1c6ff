/*
 * Renders one cookbook slot for a single user recipe in one of three states: an unlocked dish with
 * icon, rating stars and shiny marks, a locked regular recipe, or a locked event recipe with the
 * diner level it needs. RecipePanelView keeps a fixed set of these slots and calls Init on them
 * for each page, passing null for blank slots. Clicking a slot opens the recipe detail panel for
 * the stored UserRecipe.
 */
using System.Collections.Generic;
using QUARENEX.Business;
using UnityEngine.UI;
using UnityEngine;

namespace QUARENEX.Views
{
    public class RecipeElementView : BaseElementView
    {
        public Button RecipeButton;
        public GameObject ShinyFrame;
        public Image RecipeDish;
        public Image RecipeIcon;
        public UIAnimator ShinyEffect;
        public List<Image> RatingStarList;
        // Locked
        public GameObject LockedBlock;
        public Image LockedRecipeIcon;
        // Event
        public GameObject EventBlock;
        public Image EventRecipeIcon;
        public Image EventBlockCover;
        public Text EventDinerLevelText;

        /// <summary>
        /// Kept after Init so the click handler can mark it read and hand it to the detail panel;
        /// null for a blank slot.
        /// </summary>
        public UserRecipe UserRecipe { get; set; }

        public void Init(UserRecipe userRecipe)
        {
            UserRecipe = userRecipe;

            // A null recipe hides the whole slot, which is how unused positions on the last page
            // stay empty.
            gameObject.SetActive(UserRecipe != null);

            if (UserRecipe != null)
            {
                RecipeButton.gameObject.SetActive(UserRecipe.IsUnlocked);

                if (UserRecipe.IsUnlocked)
                {
                    LockedBlock.SetActive(false);
                    EventBlock.SetActive(false);
                    // Event recipes (EventId not 0) get the event dish sprite and regular ones the
                    // plain dish.
                    RecipeDish.sprite = UserRecipe.Recipe.EventId == 0 ? ViewManager.UIAtlas.GetSprite("dish_1") : ViewManager.UIAtlas.GetSprite("dish_event");
                    ShinyFrame.SetActive(UserRecipe.ShinyDiscovered);
                    RecipeIcon.sprite = ViewManager.GetRecipeSprite(UserRecipe.Recipe.Icon);
                    RecipeIcon.SetNativeSize();
                    // The shiny frame and shiny effect are both tied to ShinyDiscovered, so they
                    // show or hide together.
                    ShinyEffect.gameObject.SetActive(UserRecipe.ShinyDiscovered);
                    ViewManager.UpdateRecipeIconPosition(RecipeIcon);
                    ViewManager.UpdateStarList(UserRecipe.Rating, RatingStarList);
                }
                else if (UserRecipe.Recipe.EventId == 0)
                {
                    // Locked regular recipes show only the locked block with the recipe icon.
                    LockedBlock.SetActive(true);
                    EventBlock.SetActive(false);
                    LockedRecipeIcon.sprite = ViewManager.GetRecipeSprite(UserRecipe.Recipe.Icon);
                    LockedRecipeIcon.SetNativeSize();
                    ViewManager.UpdateRecipeIconPosition(LockedRecipeIcon);
                }
                else
                {
                    // Locked event recipe: while the player's diner level is below the recipe's
                    // UnlockDinerLevel, the required level text shows and the cover is tinted
                    // grey; at or above that level the text hides and the cover turns white,
                    // keeping the same alpha of 120.
                    LockedBlock.SetActive(false);
                    EventBlock.SetActive(true);
                    EventRecipeIcon.sprite = ViewManager.GetRecipeSprite(UserRecipe.Recipe.Icon);
                    EventRecipeIcon.SetNativeSize();
                    ViewManager.UpdateRecipeIconPosition(EventRecipeIcon);
                    EventDinerLevelText.text = string.Format(UserService.GetUIText("LevelText2"), UserRecipe.Recipe.UnlockDinerLevel);
                    EventBlockCover.color = UserService.UserData.DinerLevel < UserRecipe.Recipe.UnlockDinerLevel ? new Color32(180, 180, 180, 120) : new Color32(255, 255, 255, 120);
                    EventDinerLevelText.gameObject.SetActive(UserService.UserData.DinerLevel < UserRecipe.Recipe.UnlockDinerLevel);
                }
            }
        }

        public void OnRecipeButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // Mark new recipe as read.
            if (UserRecipe.IsNew && UserRecipe.IsUnlocked)
            {
                // Only recipes that are both new and unlocked are marked read; a new locked recipe
                // keeps its flag.
                UserService.ReadUserRecipe(UserRecipe);
            }

            // Show runs before Init, so the detail panel is active when it receives the recipe.
            ViewManager.RecipeDetailPanelView.Show();
            ViewManager.RecipeDetailPanelView.Init(UserRecipe);
        }
    }
}
