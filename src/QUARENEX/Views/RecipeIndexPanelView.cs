/*
 * Runs the recipe index panel, which switches between a tool page and an event page. Init creates
 * the tool and event tiles only on its first call, then refreshes the current server event banner
 * and redraws the tool page; later calls reuse the same tiles. UpdateUI sets which grid, buttons
 * and banner are visible, has each tile of the chosen page recompute itself through Resubscribe,
 * and writes the overall unlocked/total count for that page. Tiles, banner and event buttons close
 * this panel and open RecipePanelView with either a tool type or an event id.
 */
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class RecipeIndexPanelView : BasePanelView
    {
        /// <summary>
        /// Captured on the first Init and read by the tool-page count in UpdateUI.
        /// </summary>
        private UserData _userData;

        public Text RecipeProgressText;
        public GameObject CurrentEventContainer;
        public Image CurrentEventIcon;
        public Text CurrentEventTitleText;
        public Text CurrentEventRecipeProgressText;
        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;
        public LayoutGroup EventElementGrid;
        public GameObject EventElementPrefab;
        public Button BackButton;
        public Button CloseButton;
        public Button EventButton;

        /// <summary>
        /// Guards tile creation so repeated Init calls don't add duplicate tiles.
        /// </summary>
        private bool _inited;
        private List<RecipeIndexElementView> _elementList = new List<RecipeIndexElementView>();
        private List<RecipeIndexEventElementView> _eventElementList = new List<RecipeIndexEventElementView>();
        /// <summary>
        /// Server event id from the last Init; 0 or less means no current event banner.
        /// </summary>
        private int _currentEventId;

        public void Init()
        {
            if (!_inited)
            {
                // Tool tiles are created in order of each tool's UnlockDinerLevel; event tiles get
                // one tile per distinct EventId in the event recipe pool, even when an id appears
                // in several pool entries.
                _inited = true;
                _userData = UserService.UserData;
                // Create tool element.
                _elementList = UserService.UserToolSpotList.OrderBy(x => UserService.GetTool(x.ToolType).UnlockDinerLevel).Select(x => CreateElementView(x.ToolType)).ToList();
                // Create event element.
                _eventElementList = UserService.EventRecipePoolList.Select(x => x.EventId).Distinct().Select(x => CreateEventElementView(x)).ToList();
            }
            // The banner is filled only when a server event id is set and its info is present, the
            // same test UpdateUI uses to show the container.
            _currentEventId = UserService.UserData.ServerEventId;
            if (_currentEventId > 0 && UserService.HasServerEventInfo())
            {
                CurrentEventIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_event_" + _currentEventId);
                CurrentEventIcon.SetNativeSize();
                CurrentEventTitleText.text = UserService.GetOtherText("EventTitleText", _currentEventId);
                // Both counts cover every recipe of the current event whatever its level; e.g. 2
                // unlocked of 6 shows "2/6".
                int unlockedRecipeCount = UserService.UserRecipeDict.Values.Where(x => x.IsUnlocked && x.Recipe.EventId == _currentEventId).Count();
                int totalRecipeCount = UserService.UserRecipeDict.Values.Where(x => x.Recipe.EventId == _currentEventId).Count();
                CurrentEventRecipeProgressText.text = unlockedRecipeCount.ToString() + "/" + totalRecipeCount.ToString();
            }
            // Init always lands on the tool page.
            UpdateUI(false);
            RefreshLanguage();
        }

        public RecipeIndexElementView CreateElementView(string toolType)
        {
            GameObject go = Instantiate(ElementPrefab, ElementGrid.transform);
            RecipeIndexElementView itemElementView = go.GetComponent<RecipeIndexElementView>();
            itemElementView.Init(toolType);
            return itemElementView;
        }

        public RecipeIndexEventElementView CreateEventElementView(int eventId)
        {
            GameObject go = Instantiate(EventElementPrefab, EventElementGrid.transform);
            RecipeIndexEventElementView itemElementView = go.GetComponent<RecipeIndexEventElementView>();
            itemElementView.Init(eventId);
            return itemElementView;
        }

        /// <summary>
        /// isEvent true shows the event grid and Back button; false shows the tool grid, Close
        /// button and, when available, the current event banner.
        /// </summary>
        public void UpdateUI(bool isEvent)
        {
            // Show Current Event.
            CurrentEventContainer.SetActive(!isEvent && _currentEventId > 0 && UserService.HasServerEventInfo());
            // Event & Nonevent.
            ElementGrid.gameObject.SetActive(!isEvent);
            EventElementGrid.gameObject.SetActive(isEvent);
            CloseButton.gameObject.SetActive(!isEvent);
            BackButton.gameObject.SetActive(isEvent);
            // Toggle Event button.
            bool showEventButton = UserService.UserRecipeDict.Values.Any(x => x.IsUnlocked && x.Recipe.EventId > 0);
            // The event button appears on the tool page only once some event recipe is unlocked.
            EventButton.gameObject.SetActive(!isEvent && showEventButton);
            if (isEvent)
            {
                // Update event elements.
                foreach (var elementView in _eventElementList)
                {
                    elementView.Resubscribe();
                }
                // Calc current page data by active tool.
                List<int> eventIdList = UserService.RecipeDict.Values.Where(x => x.EventId > 0).Select(x => x.EventId).Distinct().ToList();
                int unlockedRecipeCount = 0, totalRecipeCount = 0;
                foreach (int eventId in eventIdList)
                {
                    int tempCount = UserService.UserRecipeDict.Values.Where(x => x.IsUnlocked && x.Recipe.EventId == eventId).Count();
                    // Events with no unlocked recipe add nothing to either count, matching their
                    // hidden tiles; e.g. event A with 2 of 5 unlocked and event B with 0 of 4 give
                    // "2/5".
                    if (tempCount > 0)
                    {
                        unlockedRecipeCount += tempCount;
                        totalRecipeCount += UserService.UserRecipeDict.Values.Where(x => x.Recipe.EventId == eventId).Count();
                    }
                }
                RecipeProgressText.text = unlockedRecipeCount.ToString() + "/" + totalRecipeCount.ToString();
            }
            else
            {
                // Update tool elements.
                foreach (var elementView in _elementList)
                {
                    elementView.Resubscribe();
                }
                // Calc current page data by active tool.
                int unlockedRecipeCount = UserService.UserRecipeDict.Values.Where(x => x.IsUnlocked && x.Recipe.UnlockDinerLevel <= _userData.DinerLevel && x.Recipe.EventId == 0).Count();
                int totalRecipeCount = UserService.UserRecipeDict.Values.Where(x => x.Recipe.UnlockDinerLevel <= _userData.DinerLevel && x.Recipe.EventId == 0).Count();
                RecipeProgressText.text = unlockedRecipeCount.ToString() + "/" + totalRecipeCount.ToString();
            }
            // Adjust scroll position.
            RectTransform rect = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            // Sets the anchored y of the first VerticalLayoutGroup found in the children to 0, so
            // each redraw starts from the same scroll position.
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, 0);
        }

        public void OnCurrentEventButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            ViewManager.RecipeIndexPanelView.Close();
            ViewManager.RecipePanelView.Show();
            // Opens the recipe panel in event mode for the event shown in the banner.
            ViewManager.RecipePanelView.Init(string.Empty, _currentEventId);
        }

        public override void OnCloseButtonClick()
        {
            // Switches the HUD menu to Kitchen before the base close runs.
            ViewManager.HUDView.ToggleMenu("Kitchen");
            base.OnCloseButtonClick();
        }

        public void OnEventButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            UpdateUI(true);
        }

        public void OnBackButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            UpdateUI(false);
        }

        public override void Close()
        {
            // Clears disposables on each tool tile before the base close.
            foreach (RecipeIndexElementView elementView in _elementList)
            {
                elementView.ClearDisposables();
            }
            base.Close();
        }

        public override void RefreshLanguage()
        {
            foreach (RecipeIndexElementView elementView in _elementList)
            {
                elementView.RefreshLanguage();
            }
            base.RefreshLanguage();
        }
    }
}
