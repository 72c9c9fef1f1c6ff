/*
 * Drives one tool tile on the recipe index: it shows the tool icon and name, and either the diner
 * level that unlocks the tool or a count of unlocked regular recipes for that tool.
 * RecipeIndexPanelView creates one tile per tool spot and calls Resubscribe again each time it
 * redraws the tool page. Selecting the tile closes the index and opens the recipe panel on this
 * tool.
 */
using System.Linq;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class RecipeIndexElementView : BaseElementView
    {
        private string _toolType;

        public Image ToolTypeIcon;
        public Text ToolTypeText;
        public Text RecipeProgressText;
        public GameObject LockedContainer;
        public Text UnlockDinerLevelText;

        public void Init(string toolType)
        {
            _toolType = toolType;
            // The sprite name is built from the lowercased tool type, so a tool type such as
            // "Oven" maps to "icon_tool_oven".
            ToolTypeIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_tool_" + _toolType.ToLower());
            ToolTypeIcon.SetNativeSize();
            // Other methods.
            Resubscribe();
        }

        public void Resubscribe()
        {
            Tool tool = UserService.GetTool(_toolType);
            ToolTypeText.text = UserService.GetUIText(_toolType + "Text");

            // A tool whose UnlockDinerLevel is above the player's diner level is shown locked,
            // with its level text and no progress count.
            if (tool.UnlockDinerLevel > UserService.UserData.DinerLevel)
            {
                LockedContainer.SetActive(true);
                UnlockDinerLevelText.text = string.Format(UserService.GetUIText("LevelText2"), tool.UnlockDinerLevel);
                RecipeProgressText.gameObject.SetActive(false);
            }
            else
            {
                LockedContainer.SetActive(false);
                // Counts only non-event recipes of this tool already reachable at the current
                // diner level; e.g. 3 unlocked out of 8 reachable gives "3/8".
                var recipeList = UserService.UserRecipeDict.Values.Where(x => x.Recipe.ToolType == _toolType && x.Recipe.UnlockDinerLevel <= UserService.UserData.DinerLevel && x.Recipe.EventId == 0).ToList();
                RecipeProgressText.text = recipeList.Where(x => x.IsUnlocked).Count().ToString() + "/" + recipeList.Count.ToString();
                RecipeProgressText.gameObject.SetActive(true);
            }
        }

        public void OnSelectButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            ViewManager.RecipeIndexPanelView.Close();
            ViewManager.RecipePanelView.Show();
            // Event id 0 together with a tool type makes the recipe panel list this tool's regular
            // recipes.
            ViewManager.RecipePanelView.Init(_toolType, 0);
        }
    }
}
