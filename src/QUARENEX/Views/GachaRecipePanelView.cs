/*
 * Runs the recipe panel where the player picks two ingredients of different types, optionally adds
 * magic powder, chooses a tool spot and starts cooking on a cook spot. Init builds the ingredient
 * rows and six tool slots once; later opens only resubscribe them. SelectIngredient updates
 * Ingredient1 and Ingredient2, which rows and elements read back whenever UpdateIngredientList
 * resubscribes them. Once tutorial "StartCookArrow" is finished, cooking goes through the tool
 * container (OnOpenToolContainerButtonClick, UpdateToolList, SelectUserToolSpot,
 * OnCookButtonClick). Before that, OnDirectCookButtonClick uses the "Pan" tool spot. StartCooking
 * closes the panel, which clears all row subscriptions, and hands the picks to UserService.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using QUARENEX.Business;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class GachaRecipePanelView : BasePanelView
    {
        #region Private Variables

        /// <summary>
        /// Cook spot passed to Init and handed to UserService when cooking starts.
        /// </summary>
        UserCookSpot _userCookSpot;
        /// <summary>
        /// Tool spots offered for the current picks; only OnOpenToolContainerButtonClick sets this
        /// list, and UpdateToolList needs it set.
        /// </summary>
        List<UserToolSpot> _userToolSpotList;
        /// <summary>
        /// Tool spot chosen for cooking; null hides the cook button.
        /// </summary>
        UserToolSpot _currentUserToolSpot;

        /// <summary>
        /// Number of tool slot views made in Init; spots beyond this count are not shown.
        /// </summary>
        const int TOOL_TYPE_COUNT = 6;

        List<GachaRecipeIngredientRowView> _rowList = new List<GachaRecipeIngredientRowView>();
        List<GachaRecipeToolElementView> _toolList = new List<GachaRecipeToolElementView>();

        /// <summary>
        /// Rows and tool slots are created on the first Init only.
        /// </summary>
        bool _inited;
        /// <summary>
        /// These flags record whether cooking uses powder and whether the powder is spent from the
        /// player's stock. Init sets them to false and true when buff 1 is not running, and to true
        /// and false while it runs.
        /// </summary>
        bool _withMagicPowder;
        bool _spendMagicPowder;

        #endregion

        #region Public Variables

        public GameObject IngredientContainer;
        public RectTransform MagicPowderRect;
        public GameObject SpendMagicPowderContainer;
        public Text MagicPowderCountText;
        public GameObject EnableMagicPowder;
        public GameObject AutoMagicPowderContainer;
        public ScrollRect IngredientScrollRect;
        public LayoutGroup IngredientRowGrid;
        public GameObject IngredientRowPrefab;
        public LayoutGroup ToolElementGrid;
        public GameObject ToolElementPrefab;
        public Button DirectCookButton;
        public Button CloseButton;
        public Button RecipeButton;
        public Button OpenToolContainerButton;

        public GameObject ToolContainer;
        public Button CookButton;
        
        public GameObject MagicPowderInfoContainer;
        public GameObject MagicPowderInfoContent;

        public GameObject DishInfoContainer;
        public GameObject DishInfoContent;
        public Text CommonInfoDishText;
        public Text RareInfoDishText;
        public Text EpicInfoDishText;

        #endregion

        #region Properties

        /// <summary>
        /// The two picks; SelectIngredient keeps them of different types, and either slot may be
        /// empty.
        /// </summary>
        public Ingredient Ingredient1 { get; set; }
        public Ingredient Ingredient2 { get; set; }

        #endregion
        
        #region Custom Methods

        public void Init(UserCookSpot userCookSpot)
        {
            ViewManager.ShowAnimatedBackground("White", 5);
            // ResetLayout clears the picks and resubscribes rows. On the first call no rows exist
            // yet, so only buttons and tutorial state change.
            ResetLayout();
            _userCookSpot = userCookSpot;

            if (!_inited)
            {
                _inited = true;
                // One row per ingredient type, taken from the list sorted by SortOrder with
                // repeated types dropped.
                _rowList = UserService.IngredientList.OrderBy(x => x.SortOrder).Select(x => x.IngredientType).Distinct()
                    .Select(x => CreateGachaRecipeIngredientRowView(x)).ToList();

                // Always six slots; UpdateToolList fills or empties them each time the tool
                // container opens.
                for (int i = 0; i < TOOL_TYPE_COUNT; i++)
                {
                    _toolList.Add(CreateGachaRecipeToolElementView(ToolElementGrid.transform));
                }

                // Event rows are moved: the row of the running server event goes to the top and
                // any other event row to the bottom; regular rows keep their order.
                foreach (GachaRecipeIngredientRowView gachaRecipeIngredientRowView in _rowList)
                {
                    if (gachaRecipeIngredientRowView.Ingredient.EventId > 0)
                    {
                        if (UserService.HasServerEvent() && gachaRecipeIngredientRowView.Ingredient.EventId == UserService.UserData.ServerEventId)
                        {
                            gachaRecipeIngredientRowView.transform.SetAsFirstSibling();
                        } else
                        {
                            gachaRecipeIngredientRowView.transform.SetAsLastSibling();
                        }
                    }
                }
            }
            else
            {
                // Later opens reuse the rows and rebind them, which restores the subscriptions
                // that Close cleared.
                foreach (var rV in _rowList)
                {
                    rV.Resubscribe();
                }
            }
            
            // Three info lines formatted with dish counts from the "Pan" tool at values 1, 2 and
            // 3.
            CommonInfoDishText.text = string.Format(UserService.GetUIText("DishInfoSingleText"), UserService.GetDishCount(UserService.GetTool("Pan", 0), 1));
            RareInfoDishText.text = string.Format(UserService.GetUIText("DishInfoMultipleText"), UserService.GetDishCount(UserService.GetTool("Pan", 0), 2));
            EpicInfoDishText.text = string.Format(UserService.GetUIText("DishInfoMultipleText"), UserService.GetDishCount(UserService.GetTool("Pan", 0), 3));
            
            Ingredient1 = null;
            Ingredient2 = null;

            UserBuff userBuff = UserService.GetUserBuff(1);

            // While buff 1 runs, powder is applied without spending and the auto container is
            // shown. Otherwise the spend toggle is shown, starting off.
            if (userBuff.RemainTime > 0)
            {
                UpdateMagicPowderContainer(true, false);
            }
            else
            {
                UpdateMagicPowderContainer(false, true);
            }
            
            // The powder panel starts in its hidden position and slides in once two ingredients
            // are picked.
            HideMagicPowderContainer(false);
            MagicPowderInfoContainer.SetActive(false);

            // Scrolls the ingredient list back to the top, taking the first VerticalLayoutGroup
            // among this panel's children as the scroll content.
            RectTransform scrollContentRect = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            scrollContentRect.anchoredPosition = new Vector2(scrollContentRect.anchoredPosition.x, 0);

            // The info tutorial is offered once, and only after the player owns an ingredient of
            // rarity above 1.
            if (!UserService.IsTutorialStarted("GachaRecipeInfoDialog") && !UserService.IsTutorialFinished("GachaRecipeInfoDialog"))
            {
                if (UserService.UserIngredientList.Any(x => x.Quantity > 0 && x.Ingredient.Rarity > 1))
                {
                    UserService.CheckStartTutorial("GachaRecipeInfoDialog");
                }
            }
            
            RefreshLanguage();
        }

        /// <summary>
        /// Stores both flags and shows either the spend controls or the auto container, never both;
        /// in spend mode the count and on-state are refreshed. The default keeps spend mode, which
        /// is how OnMagicPowderButtonClick toggles it.
        /// </summary>
        public void UpdateMagicPowderContainer(bool withMagicPowder, bool spendMagicPowder = true)
        {
            _withMagicPowder = withMagicPowder;
            _spendMagicPowder = spendMagicPowder;
            
            SpendMagicPowderContainer.SetActive(_spendMagicPowder);
            AutoMagicPowderContainer.SetActive(!_spendMagicPowder);

            if (_spendMagicPowder)
            {
                MagicPowderCountText.text = UserService.UserData.UserMagicPowder.ToString();
                EnableMagicPowder.SetActive(_withMagicPowder);
            }
        }

        public GachaRecipeIngredientRowView CreateGachaRecipeIngredientRowView(string ingredientType)
        {
            GameObject gameObject = Instantiate(IngredientRowPrefab, IngredientRowGrid.transform);
            GachaRecipeIngredientRowView rowView = gameObject.GetComponent<GachaRecipeIngredientRowView>();

            rowView.Init(ingredientType);
            return rowView;
        }

        public GachaRecipeToolElementView CreateGachaRecipeToolElementView(Transform parent)
        {
            GameObject gameObject = Instantiate(ToolElementPrefab, parent);
            GachaRecipeToolElementView toolView = gameObject.GetComponent<GachaRecipeToolElementView>();

            toolView.Init(this);
            return toolView;
        }

        /// <summary>
        /// Applies a tap on an owned ingredient to the two slots. A tap on a type already in a slot
        /// replaces that slot, or empties it if it is the same ingredient. A tap on a new type
        /// fills the empty slot; completing the pair slides the powder panel in. With both slots
        /// full, a third type changes nothing, and rows of such types are blocked. Example: slot 1
        /// holds id 5 of type A; tapping id 7 of type A puts 7 in slot 1, and tapping 7 again
        /// empties it.
        /// </summary>
        public void SelectIngredient(UserIngredient userIngredient)
        {
            if (Ingredient1 == null && Ingredient2 == null)
            {
                Ingredient1 = userIngredient.Ingredient;
                if (UserService.IsTutorialStarted("SelectIngredient1Arrow"))
                {
                    UserService.CheckFinishTutorial("SelectIngredient1Arrow");
                    UserService.CheckStartTutorial("SelectIngredient2Arrow");
                }
            }
            else if (Ingredient1 != null && Ingredient2 == null)
            {
                // Same type as the only pick: swap it, or deselect it when it is the same
                // ingredient.
                if (Ingredient1.IngredientType == userIngredient.Ingredient.IngredientType)
                {
                    if (Ingredient1.IngredientId == userIngredient.IngredientId)
                    {
                        Ingredient1 = null;
                    }
                    else
                    {
                        Ingredient1 = userIngredient.Ingredient;
                    }
                }
                else
                {
                    // Different type: this completes the pair and advances the selection tutorial.
                    Ingredient2 = userIngredient.Ingredient;
                    ShowMagicPowderContainer();
                    
                    if (UserService.IsTutorialStarted("SelectIngredient2Arrow"))
                    {
                        UserService.CheckFinishTutorial("SelectIngredient2Arrow");
                        UserService.CheckStartTutorial("StartCookArrow");
                    }
                }
            }
            else if (Ingredient1 == null && Ingredient2 != null)
            {
                if (Ingredient2.IngredientType == userIngredient.Ingredient.IngredientType)
                {
                    if (Ingredient2.IngredientId == userIngredient.IngredientId)
                    {
                        Ingredient2 = null;
                    }
                    else
                    {
                        Ingredient2 = userIngredient.Ingredient;
                    }
                }
                else
                {
                    // Mirror of the case above with slot 1 empty; the tutorial steps run only on
                    // the path that fills slot 1 first.
                    Ingredient1 = userIngredient.Ingredient;
                    ShowMagicPowderContainer();
                }
            }
            else if (Ingredient1 != null && Ingredient2 != null)
            {
                if (Ingredient1.IngredientType == userIngredient.Ingredient.IngredientType)
                {
                    if (Ingredient1.IngredientId == userIngredient.IngredientId)
                    {
                        Ingredient1 = null;
                        // Breaking a full pair slides the powder panel away again.
                        HideMagicPowderContainer();
                    }
                    else
                    {
                        Ingredient1 = userIngredient.Ingredient;
                    }
                }
                else if (Ingredient2.IngredientType == userIngredient.Ingredient.IngredientType)
                {
                    if (Ingredient2.IngredientId == userIngredient.IngredientId)
                    {
                        Ingredient2 = null;
                        HideMagicPowderContainer();
                    }
                    else
                    {
                        Ingredient2 = userIngredient.Ingredient;
                    }
                }
            }

            // Refreshes the cook buttons and every row so blocking and highlights follow the new
            // picks.
            UpdateIngredientList();
        }

        public void UpdateIngredientList()
        {
            // At most one cook button shows, and only with both slots full: the tool container
            // button once StartCookArrow is finished, the direct cook button before that.
            OpenToolContainerButton.gameObject.SetActive(UserService.IsTutorialFinished("StartCookArrow") && Ingredient1 != null && Ingredient2 != null);
            DirectCookButton.gameObject.SetActive(!UserService.IsTutorialFinished("StartCookArrow") && Ingredient1 != null && Ingredient2 != null);

            foreach (var rV in _rowList)
            {
                rV.Resubscribe();
            }
        }

        public void UpdateToolList()
        {
            // Slot i shows spot i after UserService refreshes it, or is emptied. With 2 spots,
            // slots 0 and 1 are filled and slots 2 to 5 emptied.
            for (int i = 0; i < TOOL_TYPE_COUNT; i++)
            {
                if (i < _userToolSpotList.Count)
                {
                    UserService.UpdateUserToolSpot(_userToolSpotList[i]);
                    _toolList[i].UpdateToolSpot(_userToolSpotList[i]);
                }
                else
                {
                    _toolList[i].UpdateToolSpot(null);
                }
            }
            
            // More than three spots place the grid at y 260 instead of 130.
            if (_userToolSpotList.Count > 3)
            {
                ToolElementGrid.GetComponent<RectTransform>().anchoredPosition = new Vector2(-120, 260);
            } else
            {
                ToolElementGrid.GetComponent<RectTransform>().anchoredPosition = new Vector2(-120, 130);
            }

            // A new list starts with no spot selected, which also hides the cook button.
            SelectUserToolSpot(null);
        }

        public void SelectUserToolSpot(UserToolSpot userToolSpot)
        {
            _currentUserToolSpot = userToolSpot;

            // Every slot compares itself with the chosen spot to show its selected state.
            foreach (var toolView in _toolList)
            {
                toolView.UpdateSelectedState(_currentUserToolSpot);
            }

            CookButton.gameObject.SetActive(_currentUserToolSpot != null);
        }

        public void StartCooking()
        {
            // Closing first clears the row subscriptions and hides the background before the cook
            // spot is started.
            Close();

            if (_withMagicPowder)
            {
                // With powder, the start is deferred until the overlay calls back, and the spend
                // flag is read at that moment.
                ViewManager.GameOverlayView.ShowMagicPowderOverlay(() =>
                {
                    UserService.StartUserCookSpot(_userCookSpot, _currentUserToolSpot, Ingredient1, Ingredient2,
                        true, _spendMagicPowder);
                });
            }
            else
            {
                // Without powder, nothing is spent either.
                UserService.StartUserCookSpot(_userCookSpot, _currentUserToolSpot, Ingredient1, Ingredient2, false, false);
            }
        }

        public void ShowMagicPowderContainer()
        {
            // Once the powder tutorial is finished, the panel slides up to y 0 in 0.2 seconds.
            if (UserService.IsTutorialFinished("MagicPowderDialog"))
            {
                MagicPowderRect.DOAnchorPosY(0f, 0.2f).SetEase(Ease.OutQuad);
            } else if (UserService.UserData.DinerLevel == 3)
            {
                // With the auto container active, both powder tutorials are marked finished and
                // the method calls itself again; otherwise the powder dialog tutorial starts and
                // the panel does not move.
                if (AutoMagicPowderContainer.gameObject.activeSelf)
                {
                    UserService.CheckFinishTutorial("MagicPowderDialog");
                    UserService.CheckFinishTutorial("AddMagicPowderArrow");
                    ShowMagicPowderContainer();
                }
                else
                {
                    UserService.CheckStartTutorial("MagicPowderDialog");
                }
            }
        }

        /// <summary>
        /// Moves the powder panel back to y -400 from its shown y 0. Init uses the instant form so
        /// a reopened panel does not animate out.
        /// </summary>
        public void HideMagicPowderContainer(bool animated = true)
        {
            if (animated)
            {
                MagicPowderRect.DOAnchorPosY(-400f, 0.2f).SetEase(Ease.OutQuad);
            }
            else
            {
                MagicPowderRect.anchoredPosition = new Vector2(0f, -400f);
            }
        }

        public void ResetLayout()
        {
            // Returns the panel to the ingredient step with no picks.
            Ingredient1 = null;
            Ingredient2 = null;
            IngredientContainer.SetActive(true);
            ToolContainer.SetActive(false);
            
            // Refreshes buttons and rows for the empty picks; before any rows exist, only the
            // buttons are set.
            UpdateIngredientList();
            // Closing and scrolling are allowed only once the StartCookArrow tutorial is finished.
            CloseButton.gameObject.SetActive(UserService.IsTutorialFinished("StartCookArrow"));
            RecipeButton.gameObject.SetActive(false);
            IngredientScrollRect.enabled = UserService.IsTutorialFinished("StartCookArrow");

            if (!UserService.IsTutorialStarted("SelectIngredient1Arrow"))
            {
                UserService.CheckStartTutorial("SelectIngredient1Arrow");
            }
        }
        #endregion

        #region Button Actions

        public void OnDirectCookButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            if (UserService.IsTutorialStarted("StartCookArrow"))
            {
                UserService.CheckFinishTutorial("StartCookArrow");
                UserService.CheckStartTutorial("RushCookDialog");
            }

            // The direct path always cooks on the "Pan" tool spot, refreshed before use, and skips
            // the tool container.
            _currentUserToolSpot = UserService.GetUserToolSpot("Pan");
            UserService.UpdateUserToolSpot(_currentUserToolSpot);
            StartCooking();
        }
        
        public void OnCookButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            StartCooking();
        }

        public void OnOpenToolContainerButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            IngredientContainer.SetActive(false);
            ToolContainer.SetActive(true);
            // Spots are fetched for the current picks on every open, and UpdateToolList reads this
            // list, so it must run after this line.
            _userToolSpotList = UserService.GetUserToolSpotList(Ingredient1, Ingredient2);
            _currentUserToolSpot = null;
            UpdateToolList();
        }

        public void OnCloseToolContainerButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Returns to the ingredient step with the picks kept; opening the tools again fetches
            // spots anew.
            IngredientContainer.SetActive(true);
            ToolContainer.SetActive(false);
        }

        public void OnMagicPowderButtonClick()
        {
            if (UserService.IsTutorialStarted("AddMagicPowderArrow"))
            {
                UserService.CheckFinishTutorial("AddMagicPowderArrow");
            }
            
            // Only spend mode reacts: with no powder owned, the info popup opens instead of
            // toggling. In auto mode the tap only finishes the arrow tutorial.
            if (_spendMagicPowder)
            {
                if (UserService.UserData.UserMagicPowder == 0)
                {
                    OnMagicPowderInfoButtonClick();
                }
                else
                {
                    SoundManager.PlayButtonGeneral();
                    UpdateMagicPowderContainer(!_withMagicPowder);
                }
            }
        }

        public void OnMagicPowderInfoButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            StartCoroutine(ShowMagicPowderInfoContainerAnimation());
        }

        /// <summary>
        /// Pops the info content in: from scale 0.95 to 0.98 over 0.2 seconds with a strong OutBack
        /// overshoot, then to full size over 0.1 seconds. SetUpdate(true) and
        /// WaitForSecondsRealtime keep the animation running when Time.timeScale is 0.
        /// </summary>
        IEnumerator ShowMagicPowderInfoContainerAnimation()
        {
            MagicPowderInfoContainer.SetActive(true);
            float duration = 0.2f;

            MagicPowderInfoContent.transform.localScale = Vector3.one * 0.95f;
            MagicPowderInfoContent.transform.DOScale(Vector3.one * 0.98f, duration)
                .SetEase(Ease.OutBack, 5f)
                .SetUpdate(true);

            yield return new WaitForSecondsRealtime(duration);

            MagicPowderInfoContent.transform.DOScale(Vector3.one, duration / 2f)
                .SetEase(Ease.OutQuad)
                .SetUpdate(true);
        }

        public void OnBuyMagicPowderButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Behind the black-out overlay, the panel closes and the booster panel opens.
            ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
            {
                Close();
                ViewManager.HUDView.ShowBoosterPanel();
            });
        }

        public void OnCloseMagicPowderInfoContainerButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            MagicPowderInfoContainer.SetActive(false);
        }

        public void OnDishInfoButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            if(UserService.IsTutorialStarted("GachaRecipeInfoButtonArrow"))
            {
                UserService.CheckFinishTutorial("GachaRecipeInfoButtonArrow");
            }
            StartCoroutine(ShowDishInfoContainerAnimation());
        }

        /// <summary>
        /// Same two-step pop as the powder info popup, applied to the dish info content.
        /// </summary>
        IEnumerator ShowDishInfoContainerAnimation()
        {
            DishInfoContainer.SetActive(true);
            float duration = 0.2f;

            DishInfoContent.transform.localScale = Vector3.one * 0.95f;
            DishInfoContent.transform.DOScale(Vector3.one * 0.98f, duration)
                .SetEase(Ease.OutBack, 5f)
                .SetUpdate(true);

            yield return new WaitForSecondsRealtime(duration);

            DishInfoContent.transform.DOScale(Vector3.one, duration / 2f)
                .SetEase(Ease.OutQuad)
                .SetUpdate(true);
        }

        public void OnCloseDishInfoContainerButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            DishInfoContainer.SetActive(false);
        }
        #endregion

        #region Base Methods

        public override void Close()
        {
            // Clears every row's and element's subscriptions so a closed panel no longer reacts to
            // Quantity changes; Init resubscribes them on the next open.
            foreach (var rV in _rowList)
            {
                rV.ClearDisposables();
            }

            ViewManager.HideAnimatedBackground();
            base.Close();
        }

        public override void RefreshLanguage()
        {
            // Rows refresh their own text before the base refresh runs.
            foreach (var rV in _rowList)
            {
                rV.RefreshLanguage();
            }

            base.RefreshLanguage();
        }

        #endregion
    }
}
