/*
 * Shows the recipes of one event in a grid, ordered by the diner level that unlocks them, and
 * answers previous/next lookups over that same ordered list. The list and its element views are
 * built only on the first Init call. Later calls re-initialise the existing elements with their
 * own recipes, so the eventId passed then changes only the title text. The prev/next helpers
 * locate a recipe in the cached list with IndexOf and wrap around at either end.
 */
using DG.Tweening;
using Melsatra;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using QUARENEX.Business;

namespace QUARENEX.Views
{
    public class EventRecipePanelView : BasePanelView
    {
        private List<UserRecipe> _availableUserRecipeList;

        private List<RecipeElementView> _elementList = new List<RecipeElementView>();

        public Text EventTitleText;

        public GridLayoutGroup ElementGrid;

        public GameObject ElementPrefab;

        private bool _inited;

        public void Init(int eventId)
        {
            if (!_inited)
            {
                _inited = true;

                // Keeps only the user's recipes whose recipe belongs to this event, sorted
                // ascending by UnlockDinerLevel. This order is the one the prev/next helpers walk.
                _availableUserRecipeList = UserService.UserRecipeDict.Values.Where(x => x.Recipe.EventId == eventId).OrderBy(x => x.Recipe.UnlockDinerLevel).ToList();

                _elementList = _availableUserRecipeList.Select(x => CreateElementView(x)).ToList();
            }
            else
            {
                // Each element re-reads its own recipe, so the view can pick up state that changed
                // since it was created.
                foreach (var x in _elementList)
                {
                    x.Init(x.UserRecipe);
                }
            }

            EventTitleText.text = UserService.GetOtherText("EventTitleText", eventId);

            RefreshLanguage();
        }

        public RecipeElementView CreateElementView(UserRecipe userRecipe)
        {
            var go = Instantiate(ElementPrefab, ElementGrid.transform);

            var RecipeElementView = go.GetComponent<RecipeElementView>();
            RecipeElementView.Init(userRecipe);

            return RecipeElementView;
        }

        public bool HasPrevRecipe(UserRecipe userRecipe)
        {
            // IndexOf gives -1 for a recipe not in the list, so that case also reports no previous
            // recipe.
            return _availableUserRecipeList.IndexOf(userRecipe) > 0;
        }

        public bool HasNextRecipe(UserRecipe userRecipe)
        {
            // Example: with 3 recipes, index 2 gives false and index 0 or 1 gives true. A recipe
            // not in the list (-1) gives true whenever the list is non-empty.
            return _availableUserRecipeList.IndexOf(userRecipe) < _availableUserRecipeList.Count - 1;
        }

        public UserRecipe GetPrevRecipe(UserRecipe userRecipe)
        {
            var index = _availableUserRecipeList.IndexOf(userRecipe);
            if (index > 0)
            {
                return _availableUserRecipeList[index - 1];
            }
            // Wraps around: the first recipe, or one not in the list, gets the last recipe.
            return _availableUserRecipeList.Last();
        }

        public UserRecipe GetNextRecipe(UserRecipe userRecipe)
        {
            var index = _availableUserRecipeList.IndexOf(userRecipe);
            if (index < _availableUserRecipeList.Count - 1)
            {
                return _availableUserRecipeList[index + 1];
            }
            // Wraps around: with 3 recipes, index 2 gets element 0. A recipe not in the list (-1)
            // also lands on element 0 through the branch above.
            return _availableUserRecipeList.First();
        }
    }
}
