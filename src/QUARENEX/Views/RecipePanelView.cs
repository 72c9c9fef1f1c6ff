/*
 * Shows the recipes of one tool or one event as pages of a cookbook. Init picks the recipe list
 * and title from the tool type or, when that is empty and the event id is above 0, from the event,
 * creates a fixed set of blank slots on its first call, works out the page count and loads page 1.
 * SelectPage fills the slots for one page, passing null to slots past the end of the list, and the
 * prev/next buttons move one page with a short fade and slide. The Has/Get recipe methods give
 * neighbours within that same list.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class RecipePanelView : BasePanelView
    {
        /// <summary>
        /// Recipes for the current tool or event in display order; page slots and the neighbour
        /// lookups all index into this list.
        /// </summary>
        private List<UserRecipe> _availableUserRecipeList;

        public RectTransform PanelBackgroundRect;
        public Image PanelBackground;
        public Text TitleText;
        public CanvasGroup PageCanvasGroup;
        public RectTransform PageRect;
        public GridLayoutGroup ElementGrid;
        public GameObject ElementPrefab;
        public Button PrevButton;
        public Button NextButton;
        public Text PageText;

        private int _currentPage, _totalPageCount;
        private bool _inited;
        private string _toolType;
        private int _eventId;
        private List<RecipeElementView> _elementList = new List<RecipeElementView>();
        /// <summary>
        /// Slots per page; raised to 12 on tall screens in Init.
        /// </summary>
        private int _elementPerPage = 9;

        public void Init(string toolType, int eventId)
        {
            _toolType = toolType;
            _eventId = eventId;
            // Tall screen device
            if (Camera.main.aspect < 0.6f)
            {
                // A camera aspect below 0.6 (width over height) makes the panel and page 820 high
                // and uses 12 slots per page instead of 9.
                PanelBackgroundRect.SetHeight(820);
                PageCanvasGroup.GetComponent<RectTransform>().SetHeight(820);
                _elementPerPage = 12;
            }
            // Get available recipe.
            if (_toolType != string.Empty)
            {
                // Tool mode lists regular recipes of that tool reachable at the current diner
                // level; event mode lists every recipe of the event sorted by UnlockDinerLevel.
                PanelBackground.sprite = ViewManager.UIAtlas.GetSprite("cookbook_panel");
                _availableUserRecipeList = UserService.UserRecipeDict.Values.Where(x => x.Recipe.ToolType == _toolType && x.Recipe.UnlockDinerLevel <= UserService.UserData.DinerLevel && x.Recipe.EventId == 0).ToList();
                TitleText.text = UserService.GetUIText(_toolType + "Text");
            }
            else if (_eventId > 0)
            {
                PanelBackground.sprite = ViewManager.UIAtlas.GetSprite("cookbook_panel_event");
                _availableUserRecipeList = UserService.UserRecipeDict.Values.Where(x => x.Recipe.EventId == _eventId).OrderBy(x => x.Recipe.UnlockDinerLevel).ToList();
                TitleText.text = UserService.GetOtherText("EventTitleText", _eventId);
            }

            if (!_inited)
            {
                // Slots are created once, using the per-page count in effect on this first call,
                // and reused by every later SelectPage.
                _inited = true;
                // Fill one page of blank elements.
                for (int i = 0; i < _elementPerPage; i++)
                {
                    _elementList.Add(CreateElementView(null));
                }
            }
            // Calculate total page.
            _totalPageCount = _availableUserRecipeList.Count / _elementPerPage + (_availableUserRecipeList.Count % _elementPerPage > 0 ? 1 : 0);
            // Load page.
            SelectPage(1);
            // Other methods.
            RefreshLanguage();
        }

        public RecipeElementView CreateElementView(UserRecipe userRecipe)
        {
            GameObject go = Instantiate(ElementPrefab, ElementGrid.transform);
            RecipeElementView recipeElementView = go.GetComponent<RecipeElementView>();
            recipeElementView.Init(userRecipe);
            return recipeElementView;
        }

        /// <summary>
        /// Page p shows list indices (p-1)*n to p*n-1; with 20 recipes and 9 per page Init's
        /// rounded-up division gives 20/9 = 2 plus 1 for the remainder, so 3 pages, and page 3
        /// fills slots 0-1 with indices 18 and 19 and blanks the other 7.
        /// </summary>
        public void SelectPage(int page)
        {
            _currentPage = page;
            // Show element.
            for (int i = 0; i < _elementPerPage; i++)
            {
                // Fill with this recipe.
                if (_availableUserRecipeList.Count > i + (_currentPage - 1) * _elementPerPage)
                {
                    _elementList[i].Init(_availableUserRecipeList[i + (_currentPage - 1) * _elementPerPage]);
                }
                // Fill with blank.
                else
                {
                    _elementList[i].Init(null);
                }
            }
            // Page button.
            PrevButton.gameObject.SetActive(_currentPage > 1);
            NextButton.gameObject.SetActive(_currentPage < _totalPageCount);
            // Page text.
            PageText.text = string.Format(UserService.GetUIText("PageText"), _currentPage, _totalPageCount);
        }

        public bool HasPrevRecipe(UserRecipe userRecipe)
        {
            // IndexOf is above 0 only when the recipe sits after the first position.
            return _availableUserRecipeList.IndexOf(userRecipe) > 0;
        }

        public bool HasNextRecipe(UserRecipe userRecipe)
        {
            return _availableUserRecipeList.IndexOf(userRecipe) < _availableUserRecipeList.Count - 1;
        }

        /// <summary>
        /// Returns the previous recipe, wrapping to the last one when the index is 0 or below.
        /// </summary>
        public UserRecipe GetPrevRecipe(UserRecipe userRecipe)
        {
            int index = _availableUserRecipeList.IndexOf(userRecipe);
            if (index > 0)
            {
                return _availableUserRecipeList[index - 1];
            }
            else
            {
                return _availableUserRecipeList.Last();
            }
        }

        /// <summary>
        /// Returns the next recipe, wrapping to the first one when the recipe is last.
        /// </summary>
        public UserRecipe GetNextRecipe(UserRecipe userRecipe)
        {
            int index = _availableUserRecipeList.IndexOf(userRecipe);
            if (index < _availableUserRecipeList.Count - 1)
            {
                return _availableUserRecipeList[index + 1];
            }
            else
            {
                return _availableUserRecipeList.First();
            }
        }

        public void OnBackButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            Close();
            // Closes this panel and returns to the recipe index.
            ViewManager.RecipeIndexPanelView.Show();
        }

        public void OnProgressButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            
            ViewManager.RecipeProgressPanelView.Show();
            // Passes the same tool type and event id, so the progress panel works in the same mode
            // as this page.
            ViewManager.RecipeProgressPanelView.Init(_toolType, _eventId);
        }

        public void OnPrevButtonClick()
        {
            SoundManager.Play("SFX_page_flip");
            SelectPage(_currentPage - 1);
            // Play animation.
            PageCanvasGroup.alpha = 0;
            PageCanvasGroup.DOFade(1, 0.01f).SetDelay(0.15f);
            PageRect.anchoredPosition = new Vector2(30, 0);
            PageRect.DOAnchorPosX(0, 0.1f).SetDelay(0.15f);
        }

        public void OnNextButtonClick()
        {
            SoundManager.Play("SFX_page_flip");
            SelectPage(_currentPage + 1);
            // Play animation.
            PageCanvasGroup.alpha = 0;
            PageCanvasGroup.DOFade(1, 0.01f).SetDelay(0.15f);
            PageRect.anchoredPosition = new Vector2(-30, 0);
            PageRect.DOAnchorPosX(0, 0.1f).SetDelay(0.15f);
        }

        public override void Close()
        {
            // Clears disposables on each page slot before the base close.
            foreach (RecipeElementView elementView in _elementList)
            {
                elementView.ClearDisposables();
            }
            base.Close();
        }

        public override void RefreshLanguage()
        {
            foreach (RecipeElementView elementView in _elementList)
            {
                elementView.RefreshLanguage();
            }
            base.RefreshLanguage();
        }
    }
}
