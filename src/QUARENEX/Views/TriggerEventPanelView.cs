/*
 * Runs a trigger-event cutscene as a small scene state machine over the map view. Init picks the
 * event's options, a random recipe or ingredient where the options need one, shifts the main
 * camera, and starts the "Intro" scene. Each call to UpdateNextSceneAnimation hides the stage and
 * restarts the SceneAnimation coroutine, which builds the scene named by _currentSceneType from
 * the event's scene and character rows. The Yes and No handlers move the state to a transition
 * scene, which then resolves to one result scene; ConfirmButton applies that result's option and
 * hands off to another panel or closes. Close undoes the camera, map and HUD changes that Init
 * made.
 */
using DG.Tweening;
using QUARENEX.Business;
using Melsatra;
using Melsatra.AdsService;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    /// <summary>
    /// Panel that stages a trigger event in front of the map, lays out its characters, and lets the
    /// player accept, decline and then confirm the outcome.
    /// </summary>
    public class TriggerEventPanelView : BasePanelView
    {
        private IAdsService _AdsService;

        /// <summary>
        /// Resolved lazily on each read while still null, so a service registered after this panel
        /// starts is still picked up; it stays null if nothing is registered, which the video
        /// branch of OnYesButtonClick checks for.
        /// </summary>
        protected IAdsService AdsService
        {
            get
            {
                if (_AdsService == null)
                {
                    SC.TryResolve(out _AdsService);
                }
                return _AdsService;
            }
        }
       
        /// <summary>
        /// Cached once in Init's first-run block; the currency subscriptions are bound to this
        /// instance.
        /// </summary>
        UserData _userData;
        /// <summary>
        /// The four customization spots are also read only on the first Init, and they supply skin
        /// and pet ids to the animators in SceneAnimation.
        /// </summary>
        UserCustomizationSpot _playerHead;
        UserCustomizationSpot _playerBody;
        UserCustomizationSpot _playerHat;
        UserCustomizationSpot _kitchenPet;
        TriggerEvent _triggerEvent;
        List<TriggerEventScene> _triggerEventSceneList;
        List<TriggerEventCharacter> _triggerEventCharacterList;
        /// <summary>
        /// Recipe shown when a scene's SceneItem is a recipe and upgraded on an EarnFV outcome;
        /// null until Init or SceneAnimation picks one.
        /// </summary>
        UserRecipe _sceneRecipe;
        /// <summary>
        /// Ingredient spent on an "Ingredient" input, granted on an EarnIngredient outcome, and
        /// used for the [INGREDIENT_NAME] placeholder.
        /// </summary>
        Ingredient _sceneIngredient;

        [Header("Scene objects")]
        public NpcAnimator NpcAnimator;
        public PlayerAnimator PlayerAnimator;
        public PetAnimator PetAnimator;
        public ToolAnimator ToolAnimator;
        public CanvasGroup RecipeContainer;
        public Image RecipeDish;
        public Image RecipeIcon;
        /// <summary>
        /// Spot markers for characters and scene items; each GameObject name becomes a key of
        /// _sceneSpotDict, so names such as "LeftSpot" or "MiddleSpot" must be unique and must
        /// match the Spot values in the character rows.
        /// </summary>
        public List<Transform> SceneSpotList;
        Dictionary<string, Transform> _sceneSpotDict;
        public GameObject KitchenContainer;
        public Image KitchenTable;
        public GameObject RestaurantContainer;
        public Image RestaurantTable;
        /// <summary>
        /// Prefab instance for a non-recipe scene item; destroyed at the start of the next scene.
        /// </summary>
        GameObject _sceneItem;
        Camera _UICamera;

        [Header("UI")]
        public RectTransform EventFrame;
        public CanvasGroup TopCurrencyContainer;
        public Text CoinText;
        public Text GemText;
        public Text CashText;
        public CanvasGroup NpcBubble;
        public GameObject NpcBubbleArrow;
        public Text NpcBubbleText;
        public Transform BgCharacterContainer;
        public Transform FgContainer;
        public Text TitleText;
        public Text DescriptionText;
        public Button NoButton;
        public Text NoButtonText;
        public Button YesButton;
        public Text YesButtonText;
        public Text CurrencyYesButtonText;
        public Text AdsYesButtonText;
        public GameObject NoInputYesContainer;
        public GameObject CurrencyYesContainer;
        public Image CurrencyYesBackground;
        public Image CurrencyIcon;
        public Text CurrencyText;
        public GameObject AdsYesContainer;
        public Button ConfirmButton;
        public Image BlackOverlay;

        /// <summary>
        /// Found by the "UICamera" tag on first read and cached afterwards.
        /// </summary>
        public Camera UICamera
        {
            get
            {
                if (_UICamera == null)
                {
                    _UICamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
                }
                return _UICamera;
            }
        }

        /// <summary>
        /// Guards the one-time setup inside Init, so table placement, the spot dictionary and the
        /// animator setup run once for the life of this panel.
        /// </summary>
        private bool _inited;
        /// <summary>
        /// Always holds the four keys "Yes1", "Yes2", "YesReward" and "No" after Init, but a value
        /// may be null when the event defines no such option.
        /// </summary>
        private Dictionary<string, TriggerEventOption> _triggerEventOptionDict = new Dictionary<string, TriggerEventOption>();
        private Vector3 _originalCameraPosition;
        /// <summary>
        /// Scene state: "Intro", "TransitionYes", "TransitionNo", "ResultYes1", "ResultYes2",
        /// "ResultYesReward" or "ResultNo". It also forms the text keys for scenes other than
        /// Intro.
        /// </summary>
        private string _currentSceneType;
        private string _currentDescripton;
        private string _currentBubble;
        /// <summary>
        /// Blocks a second PlayAd while one is pending; set back to false only when an ad reports
        /// not played, and reset on each Init.
        /// </summary>
        private bool _adsWatched;
        private System.Action _transitionCallback;

        /// <summary>
        /// Prepares a new event run; it can be called again on the same panel for later events, and
        /// everything per event is reset here before the Intro scene starts.
        /// </summary>
        public void Init(TriggerEvent triggerEvent)
        {
            SoundManager.PlayMusic("BG_event");

            _triggerEvent = triggerEvent;
            // NPC events reset NPC state both here and in Close.
            if (_triggerEvent.TriggerEventType == "Npc")
            {
                UserService.ResetNpc();
            }
            // Rebuilt on every Init; GetTriggerEventOption may return null for an option the event
            // lacks, which HasOutputType tolerates.
            _triggerEventOptionDict.Clear();
            _triggerEventOptionDict.Add("Yes1", UserService.GetTriggerEventOption("Yes1", _triggerEvent.TriggerEventId));
            _triggerEventOptionDict.Add("Yes2", UserService.GetTriggerEventOption("Yes2", _triggerEvent.TriggerEventId));
            _triggerEventOptionDict.Add("YesReward", UserService.GetTriggerEventOption("YesReward", _triggerEvent.TriggerEventId));
            _triggerEventOptionDict.Add("No", UserService.GetTriggerEventOption("No", _triggerEvent.TriggerEventId));
            _adsWatched = false;

            // An EarnFV outcome needs a recipe chosen in advance. OrderBy on a random key shuffles
            // the pool and First takes one; First throws if no unlocked recipe qualifies.
            if (HasOutputType("EarnFV"))
            {
                // During a server event the pool adds recipes tied to that event's id to the
                // regular ones whose EventId is 0.
                if (UserService.HasServerEvent())
				{
					_sceneRecipe = UserService.UserRecipeDict.Values.Where(x => x.IsUnlocked && (x.Recipe.EventId == 0 || x.Recipe.EventId == UserService.UserData.ServerEventId)).OrderBy(x => SecureRandom.value).First();
				}
				else
				{
					_sceneRecipe = UserService.UserRecipeDict.Values.Where(x => x.IsUnlocked && x.Recipe.EventId == 0).OrderBy(x => SecureRandom.value).First();
				}
            }
            else
            {
                _sceneRecipe = null;
            }
            // An "Ingredient" input spends one randomly chosen owned ingredient, so at least one
            // ingredient with Quantity above zero must exist or First throws.
            if (_triggerEvent.InputType == "Ingredient")
            {
                _sceneIngredient = UserService.UserIngredientList.Where(x => x.Quantity > 0).OrderBy(x => SecureRandom.value).First().Ingredient;
            }
            else if (HasOutputType("EarnIngredient"))
            {
                // The first EarnIngredient option sets the minimum rarity. Example: a rating of 3
                // allows only ingredients with Rarity 3 or more that unlock at or below the
                // player's DinerLevel.
                int rating = _triggerEventOptionDict.Values.First(x => x != null && x.OutputType == "EarnIngredient").OutputRating;
                _sceneIngredient = UserService.IngredientList.Where(
                    x => x.UnlockDinerLevel <= UserService.UserData.DinerLevel && x.Rarity >= rating).OrderBy(x => SecureRandom.value).First();
            }
            else
            {
                _sceneIngredient = null;
            }

            _triggerEventSceneList = UserService.GetTriggerEventSceneList(_triggerEvent.TriggerEventId);
            _triggerEventCharacterList = UserService.GetTriggerEventCharacterList(_triggerEvent.TriggerEventId);

            // Stored so that Close can put the camera back; the camera then drops 145 units on y
            // for the cutscene.
            _originalCameraPosition = Camera.main.transform.position;
            Camera.main.transform.position =
                new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y - 145, Camera.main.transform.position.z);

            if (!_inited)
            {
                _inited = true;
                // Each map table's world position goes through the main camera's viewport into UI
                // camera space, so the panel's table images sit over the map tables. This runs
                // after the 145-unit camera shift, so the shifted view is the one it lines up
                // with.
                var viewportPos = Camera.main.WorldToViewportPoint(ViewManager.MapView.RestaurantTable.transform.position);
                var worldPos = UICamera.ViewportToWorldPoint(viewportPos);
                RestaurantTable.transform.position = worldPos;
                viewportPos = Camera.main.WorldToViewportPoint(ViewManager.MapView.KitchenTable.transform.position);
                worldPos = UICamera.ViewportToWorldPoint(viewportPos);
                KitchenTable.transform.position = worldPos;

                // ToDictionary throws on two spots with the same name.
                _sceneSpotDict = SceneSpotList.ToDictionary(x => x.gameObject.name, x => x);
                _userData = UserService.UserData;
                _playerHead = UserService.GetUserCustomizationSpot("PlayerHead");
                _playerBody = UserService.GetUserCustomizationSpot("PlayerBody");
                _playerHat = UserService.GetUserCustomizationSpot("PlayerHat");
                _kitchenPet = UserService.GetUserCustomizationSpot("KitchenPet");
                PlayerAnimator.Init("Animations/SkeletonData/Player/player_SkeletonData");
                // The NPC animator reports named animation events here; only "camera" has a
                // handler.
                NpcAnimator.SetEventCallback(OnNpcAnimatorEvent);
            }
            ViewManager.HUDView.gameObject.SetActive(false);

            // Sprites are copied on every Init because the map's tables can change between events;
            // SetNativeSize then matches each image to its new sprite.
            RestaurantTable.sprite = ViewManager.MapView.RestaurantTable.sprite;
            RestaurantTable.SetNativeSize();
            KitchenTable.sprite = ViewManager.MapView.KitchenTable.sprite;
            KitchenTable.SetNativeSize();

            RefreshLanguage();
            InitTopCurrencyContainer();
            _currentSceneType = "Intro";
            // Starts the scene coroutine, so the Pet wait-time reset below runs before the Intro
            // scene is built.
            UpdateNextSceneAnimation();

            if (triggerEvent.TriggerEventType == "Pet")
            {
                UserService.ResetPetWaitTime();
            }
        }

        /// <summary>
        /// ClearDisposables drops the previous subscriptions first, so repeated Init calls leave
        /// one subscription per currency. Each handler is also called at once to show the current
        /// value before any change arrives.
        /// </summary>
        public void InitTopCurrencyContainer()
        {
            ClearDisposables();

            AddDisposable(PropertyWeakSubscription.Subscribe(_userData, () => _userData.UserCoin, OnUserCoinChanged));
            OnUserCoinChanged();
            AddDisposable(PropertyWeakSubscription.Subscribe(_userData, () => _userData.UserGem, OnUserGemChanged));
            OnUserGemChanged();
            AddDisposable(PropertyWeakSubscription.Subscribe(_userData, () => _userData.UserCash, OnUserCashChanged));
            OnUserCashChanged();
        }

        public void OnNpcAnimatorEvent(string eventName)
        {
            switch (eventName)
            {
                case "camera":
                    SoundManager.Play("SFX_camera");
                    break;
            }
        }

        public void OnUserCoinChanged()
        {
            CoinText.text = Converters.ShortenNumberText(_userData.UserCoin);
        }

        public void OnUserGemChanged()
        {
            GemText.text = Converters.ShortenNumberText(_userData.UserGem);
        }

        public void OnUserCashChanged()
        {
            CashText.text = Converters.ShortenNumberText(_userData.UserCash);
        }

        /// <summary>
        /// True when any non-null option of the current event has the given OutputType; null
        /// options are skipped.
        /// </summary>
        public bool HasOutputType(string outputType)
        {
            return _triggerEventOptionDict.Values.Any(x => x != null && x.OutputType == outputType);
        }

        /// <summary>
        /// Clears the stage before each scene: hides every animator, the recipe, the bubble and all
        /// buttons, and removes the previous scene item. The coroutine then shows only what the new
        /// scene's rows ask for.
        /// </summary>
        public void UpdateNextSceneAnimation()
        {
            NpcBubble.alpha = 0;
            TopCurrencyContainer.alpha = 0;
            NpcAnimator.gameObject.SetActive(false);
            PlayerAnimator.gameObject.SetActive(false);
            PetAnimator.gameObject.SetActive(false);
            ToolAnimator.gameObject.SetActive(false);
            RecipeContainer.gameObject.SetActive(false);
            DescriptionText.text = string.Empty;
            NoButton.gameObject.SetActive(false);
            YesButton.gameObject.SetActive(false);
            ConfirmButton.gameObject.SetActive(false);
            if (_sceneItem != null)
            {
                Destroy(_sceneItem);
            }
            StartCoroutine(SceneAnimation());
        }

        /// <summary>
        /// Builds one scene, then moves the state forward when the scene is a transition. Waits use
        /// real time, so they run whatever Time.timeScale is.
        /// </summary>
        private IEnumerator SceneAnimation()
        {
            yield return new WaitForSecondsRealtime(0.05f);
            // Puts the frame one full height below its anchor; Intro moves it a further 52 units
            // down.
            EventFrame.anchoredPosition = new Vector2(0, -EventFrame.GetHeight());
            // A scene type with no matching row skips all staging but still reaches the transition
            // switch at the end, so a transition without a row goes straight on to its result.
            var _currentScene = _triggerEventSceneList.FirstOrDefault(x => x.SceneType == _currentSceneType);
            if (_currentScene != null)
            {
                KitchenContainer.SetActive(_currentScene.MapType == "Kitchen");
                RestaurantContainer.SetActive(_currentScene.MapType == "Restaurant");
                ViewManager.MapView.UpdateMap(_currentScene.MapType);
                ViewManager.MapView.EnterCutsceneAnimation("TriggerEvent");

                switch (_currentSceneType)
                {
                    case "Intro":
                        TopCurrencyContainer.alpha = 1;
                        TitleText.text = UserService.GetTriggerEventText("TitleText", _triggerEvent.TriggerEventId);
                        EventFrame.anchoredPosition = new Vector2(0, EventFrame.anchoredPosition.y - 52);
                        // The 0.5 s pause comes before characters are placed and applies only when
                        // a character of this scene has MoveIn set.
                        if (_triggerEventCharacterList.Where(x => x.SceneType == _currentSceneType).Any(x => x.MoveIn))
                        {
                            yield return new WaitForSecondsRealtime(0.5f);
                        }
                        break;
                    default:
                        if (_triggerEventCharacterList.Where(x => x.SceneType == _currentSceneType).Any(x => x.MoveIn))
                        {
                            yield return new WaitForSecondsRealtime(0.5f);
                        }
                        break;
                }

                // Each character type has one animator, so a scene with two rows of the same type
                // leaves only the last one staged.
                foreach (var character in _triggerEventCharacterList.Where(x => x.SceneType == _currentSceneType))
                {
                    switch (character.CharacterType)
                    {
                        case "Player":
                            AssignSceneSpot(PlayerAnimator.gameObject, character);
                            PlayerAnimator.UpdatePlayerSkin(_playerHead.CustomizationId, _playerBody.CustomizationId, _playerHat.CustomizationId);
                            // The data name "Idle" maps to the "IdleUI" clip; every other
                            // animation name is passed through unchanged.
                            if (character.AnimationName == "Idle")
                            {
                                PlayerAnimator.PlayAnimation("IdleUI", true);
                            }
                            else
                            {
                                PlayerAnimator.PlayAnimation(character.AnimationName, true);
                            }
                            PlayerAnimator.FlipAnimation(character.Facing == "Right");
                            break;
                        case "Pet":
                            AssignSceneSpot(PetAnimator.gameObject, character);
                            PetAnimator.Init(_kitchenPet.CustomizationId, character.AnimationName, true);
                            PetAnimator.FlipAnimation(character.Facing == "Right");
                            // The bark plays only when the pet appears in the Intro or
                            // TransitionYes scene.
                            if (_currentSceneType == "Intro" ||
                                _currentSceneType == "TransitionYes")
                            {
                                SoundManager.Play("SFX_dog_bark");
                            }
                            break;
                        case "Npc":
                            AssignSceneSpot(NpcAnimator.gameObject, character);
                            NpcAnimator.Init(character.NpcId, character.AnimationName, true);
                            NpcAnimator.FlipAnimation(character.Facing == "Right");
                            break;
                    }
                }

                switch (_currentSceneType)
                {
                    case "Intro":
                        _currentDescripton = UserService.GetTriggerEventText("IntroDescriptionText", _triggerEvent.TriggerEventId);
                        _currentBubble = UserService.GetTriggerEventText("IntroBubbleText", _triggerEvent.TriggerEventId);
                        NoButtonText.text = UserService.GetTriggerEventText("IntroNoText", _triggerEvent.TriggerEventId);
                        // The same text goes to all three Yes labels so that whichever Yes
                        // container is visible shows it.
                        YesButtonText.text =
                            AdsYesButtonText.text =
                            CurrencyYesButtonText.text = UserService.GetTriggerEventText("IntroYesText", _triggerEvent.TriggerEventId);
                        // Re-enabled on each Intro, because the currency branch below may have
                        // disabled it for an earlier event.
                        YesButton.enabled = true;
                        switch (_triggerEvent.InputType)
                        {
                            case "Video":
                                AdsYesContainer.SetActive(true);
                                CurrencyYesContainer.SetActive(false);
                                NoInputYesContainer.SetActive(false);
                                break;
                            case "Coin":
                            case "Gem":
                            case "Cash":
                                AdsYesContainer.SetActive(false);
                                CurrencyYesContainer.SetActive(true);
                                NoInputYesContainer.SetActive(false);
                                // The icon name comes from the input type, e.g. "Gem" gives
                                // "icon_gem".
                                CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + _triggerEvent.InputType.ToLower());
                                CurrencyText.text = Converters.ShortenNumberText(_triggerEvent.InputAmount);
                                // If the player cannot pay, the button turns grey, every Shadow on
                                // its label (which includes Outline components) turns grey, and
                                // the Button component is disabled. The visible button can then no
                                // longer be clicked, while OnYesButtonClick itself does not check
                                // the balance again.
                                var enabled = UserService.CanSpendCurrency(_triggerEvent.InputType, _triggerEvent.InputAmount);
                                if (!enabled)
                                {
                                    CurrencyYesBackground.sprite = ViewManager.UIAtlas.GetSprite("button_grey_2");
                                    foreach (var shadow in CurrencyYesButtonText.GetComponents<Shadow>())
                                    {
                                        shadow.effectColor = OutlineColor.GreyOutline;
                                    }
                                    YesButton.enabled = false;
                                }
                                else
                                {
                                    CurrencyYesBackground.sprite = ViewManager.UIAtlas.GetSprite("button_green_2");
                                    foreach (var shadow in CurrencyYesButtonText.GetComponents<Shadow>())
                                    {
                                        shadow.effectColor = OutlineColor.GreenOutline;
                                    }
                                }
                                break;
                            default:
                                AdsYesContainer.SetActive(false);
                                CurrencyYesContainer.SetActive(false);
                                NoInputYesContainer.SetActive(true);
                                break;
                        }
                        break;
                    default:
                        // Scenes other than Intro read their texts by key prefix, e.g. "ResultNo"
                        // reads "ResultNoDescriptionText" and "ResultNoBubbleText".
                        _currentDescripton = UserService.GetTriggerEventText(_currentSceneType + "DescriptionText", _triggerEvent.TriggerEventId);
                        _currentBubble = UserService.GetTriggerEventText(_currentSceneType + "BubbleText", _triggerEvent.TriggerEventId);
                        break;
                }

                // Placeholder substitution: [PET_NAME] always, and [INGREDIENT_NAME] only when an
                // ingredient was chosen in Init.
                _currentDescripton = _currentDescripton.Replace("[PET_NAME]", UserService.GetOtherText("CustomizationName", _kitchenPet.CustomizationId));
                if (_sceneIngredient != null)
                {
                    _currentDescripton = _currentDescripton.Replace("[INGREDIENT_NAME]", UserService.GetOtherText("IngredientName", _sceneIngredient.IngredientId));
                }

                // [AMOUNT] uses the Yes1 option both in Intro and in ResultYes1, so the intro
                // promises the Yes1 figure. ResultYesReward and transition scenes get no
                // substitution.
                if (_currentSceneType == "Intro" || _currentSceneType == "ResultYes1")
                {
                    switch (_triggerEventOptionDict["Yes1"].OutputType)
                    {
                        // These three output types are shown as percentages. Example: an amount of
                        // 0.5 becomes "50%". Other types print the raw amount.
                        case "DecreaseCookPeriod":
                        case "DecreaseShopPrice":
                        case "IncreaseShopPrice":
                            _currentDescripton = _currentDescripton.Replace("[AMOUNT]", (UserService.GetTriggerEventOptionOutputAmount(_triggerEventOptionDict["Yes1"]) * 100) + "%");
                            break;
                        default:
                            _currentDescripton = _currentDescripton.Replace("[AMOUNT]", UserService.GetTriggerEventOptionOutputAmount(_triggerEventOptionDict["Yes1"]).ToString());
                            break;
                    }
                }
                else if (_currentSceneType == "ResultYes2")
                {
                    switch (_triggerEventOptionDict["Yes2"].OutputType)
                    {
                        case "DecreaseCookPeriod":
                        case "DecreaseShopPrice":
                        case "IncreaseShopPrice":
                            _currentDescripton = _currentDescripton.Replace("[AMOUNT]", (UserService.GetTriggerEventOptionOutputAmount(_triggerEventOptionDict["Yes2"]) * 100) + "%");
                            break;
                        default:
                            _currentDescripton = _currentDescripton.Replace("[AMOUNT]", UserService.GetTriggerEventOptionOutputAmount(_triggerEventOptionDict["Yes2"]).ToString());
                            break;
                    }
                }
				else if (_currentSceneType == "ResultNo")
				{
					switch (_triggerEventOptionDict["No"].OutputType)
					{
						case "DecreaseCookPeriod":
						case "DecreaseShopPrice":
						case "IncreaseShopPrice":
							_currentDescripton = _currentDescripton.Replace("[AMOUNT]", (UserService.GetTriggerEventOptionOutputAmount(_triggerEventOptionDict["No"]) * 100) + "%");
							break;
						default:
							_currentDescripton = _currentDescripton.Replace("[AMOUNT]", UserService.GetTriggerEventOptionOutputAmount(_triggerEventOptionDict["No"]).ToString());
							break;
					}
				}

                switch (_currentScene.SceneItem)
                {
                    // Picks a recipe here only if Init did not choose one; the pool is limited to
                    // unlocked recipes.
                    case "UnlockedRecipe":
                        if (_sceneRecipe == null)
                        {
							if (UserService.HasServerEvent())
							{
								_sceneRecipe = UserService.UserRecipeDict.Values.Where(x => x.IsUnlocked && (x.Recipe.EventId == 0 || x.Recipe.EventId == UserService.UserData.ServerEventId)).OrderBy(x => SecureRandom.value).First();
							}
							else
							{
								_sceneRecipe = UserService.UserRecipeDict.Values.Where(x => x.IsUnlocked && x.Recipe.EventId == 0).OrderBy(x => SecureRandom.value).First();
							}
                        }
                        RecipeContainer.gameObject.SetActive(true);
                        RecipeIcon.sprite = ViewManager.GetRecipeSprite(_sceneRecipe.Recipe.Icon);
                        RecipeIcon.SetNativeSize();
                        // Recipes with a positive EventId get the event dish; all others get the
                        // regular dish.
                        RecipeDish.sprite = _sceneRecipe.Recipe.EventId > 0 ? ViewManager.UIAtlas.GetSprite("dish_event") : ViewManager.UIAtlas.GetSprite("dish_1");
                        ViewManager.UpdateRecipeIconPosition(RecipeIcon);
                        break;
                    // Same as the unlocked case, but the pool includes recipes that are still
                    // locked.
                    case "Recipe":
                        if (_sceneRecipe == null)
                        {
							if (UserService.HasServerEvent())
							{
								_sceneRecipe = UserService.UserRecipeDict.Values.Where(x => x.Recipe.EventId == 0 || x.Recipe.EventId == UserService.UserData.ServerEventId).OrderBy(x => SecureRandom.value).First();
							}
							else
							{
								_sceneRecipe = UserService.UserRecipeDict.Values.Where(x => x.Recipe.EventId == 0).OrderBy(x => SecureRandom.value).First();
							}
                        }
                        RecipeContainer.gameObject.SetActive(true);
                        RecipeIcon.sprite = ViewManager.GetRecipeSprite(_sceneRecipe.Recipe.Icon);
                        RecipeIcon.SetNativeSize();
                        RecipeDish.sprite = _sceneRecipe.Recipe.EventId > 0 ? ViewManager.UIAtlas.GetSprite("dish_event") : ViewManager.UIAtlas.GetSprite("dish_1");
                        ViewManager.UpdateRecipeIconPosition(RecipeIcon);
                        break;
                    default:
                        // Other item names load a prefab from "Views/UI/Event/"; a name that finds
                        // no prefab simply shows nothing.
                        var prefab = Resources.Load("Views/UI/Event/" + _currentScene.SceneItem) as GameObject;
                        if (prefab != null)
                        {
                            _sceneItem = Instantiate(prefab);
							RectTransform rectTransform = _sceneItem.GetComponent<RectTransform>();
                            // TV items are children of the matching table image so that they move
                            // with it, and all other items go to the foreground container.
                            switch (_currentScene.SceneItem)
                            {
                                case "KitchenTV":
                                    rectTransform.SetParent(KitchenTable.transform);
                                    break;
                                case "RestaurantTV":
                                    rectTransform.SetParent(RestaurantTable.transform);
                                    break;
                                default:
                                    rectTransform.SetParent(FgContainer.transform);
                                    break;
                            }
                            // The position is placed at MiddleSpot and the scale reset to one
                            // after reparenting, so the prefab keeps its size under any parent
                            // scale.
                            _sceneItem.transform.position = _sceneSpotDict["MiddleSpot"].position;
                            _sceneItem.transform.localScale = Vector3.one;
                        }
                        break;
                }

                DescriptionText.text = _currentDescripton;

                // An empty bubble text skips both the 1.2 s delay and the bubble itself.
                if (!string.IsNullOrEmpty(_currentBubble))
                {
                    yield return new WaitForSecondsRealtime(1.2f);
                    // The bubble takes its height from the player when the player is active,
                    // otherwise from the NPC, and then rises 330 units in its anchored space.
                    if (PlayerAnimator.gameObject.activeSelf)
                    {
                        NpcBubble.transform.position = new Vector3(NpcBubble.transform.position.x, PlayerAnimator.transform.position.y, NpcBubble.transform.position.z);
                    }
                    else if (NpcAnimator.gameObject.activeSelf)
                    {
                        NpcBubble.transform.position = new Vector3(NpcBubble.transform.position.x, NpcAnimator.transform.position.y, NpcBubble.transform.position.z);
                    }
                    var npcBubbleRect = NpcBubble.GetComponent<RectTransform>();
                    npcBubbleRect.anchoredPosition = new Vector2(npcBubbleRect.anchoredPosition.x, npcBubbleRect.anchoredPosition.y + 330);
                    SoundManager.Play("SFX_speech_bubble");
                    // The bubble fades in over 0.2 s while it grows from 0.9 to full scale with an
                    // OutBack overshoot.
                    NpcBubble.DOFade(1, 0.2f);
                    NpcBubble.transform.localScale = Vector3.one * 0.9f;
                    NpcBubble.transform.DOScale(1, 0.2f).SetEase(Ease.OutBack, 3);
                    NpcBubbleText.text = _currentBubble;
                    // The arrow keeps its normal direction when the scene has exactly one
                    // character, and is mirrored for any other count.
                    NpcBubbleArrow.transform.localScale = _triggerEventCharacterList.Where(x => x.SceneType == _currentSceneType).Count() == 1 ? Vector3.one : new Vector3(-1, 1, 1);
                    yield return new WaitForSecondsRealtime(0.2f);
                }

                // Yes and No appear only in Intro; Confirm appears only in the four result scenes,
                // which OnConfirmButtonClick relies on when it chooses an option.
                YesButton.gameObject.SetActive(_currentSceneType == "Intro");
                NoButton.gameObject.SetActive(_currentSceneType == "Intro");
                ConfirmButton.gameObject.SetActive(_currentSceneType == "ResultYes1" ||
                    _currentSceneType == "ResultYes2" || _currentSceneType == "ResultYesReward" ||
                    _currentSceneType == "ResultNo");
            }
            // Runs even when the scene had no row, so transition scenes always resolve to a
            // result.
            switch (_currentSceneType)
            {
                case "TransitionYes":
                    // The reward result wins when the event has a reward threshold, a YesReward
                    // option exists, and the stored trigger count has reached the threshold.
                    // Example: RewardTriggerCount 3 and TriggerCount 3 give ResultYesReward.
                    if (_triggerEvent.RewardTriggerCount > 0 &&
                        _triggerEventOptionDict["YesReward"] != null &&
                        UserService.GetUserTriggerEvent(_triggerEvent.TriggerEventId).TriggerCount >= _triggerEvent.RewardTriggerCount)
                    {
                        _currentSceneType = "ResultYesReward";
                    }
                    else if (SecureRandom.value <= _triggerEventOptionDict["Yes1"].Weight)
                    {
                        _currentSceneType = "ResultYes1";
                    }
                    else
                    {
                        _currentSceneType = "ResultYes2";
                    }
                    // A staged transition stays on screen for 5 s before a blackout leads into the
                    // result; without a row the result starts at once.
                    if (_currentScene != null)
                    {
                        yield return new WaitForSecondsRealtime(5f);
                        ViewManager.GameOverlayView.ShowBlackOutOverlay(UpdateNextSceneAnimation);
                    }
                    else
                    {
                        UpdateNextSceneAnimation();
                    }
                    break;
                case "TransitionNo":
                    if (_currentScene != null)
                    {
                        yield return new WaitForSecondsRealtime(5f);
                        // Unlike the Yes path, the state becomes ResultNo only after the 5 s wait.
                        _currentSceneType = "ResultNo";
                        ViewManager.GameOverlayView.ShowBlackOutOverlay(UpdateNextSceneAnimation);
                    }
                    else
                    {
                        _currentSceneType = "ResultNo";
                        UpdateNextSceneAnimation();
                    }
                    break;
            }
            yield break;
        }

        /// <summary>
        /// Shows the object, parents it to the foreground for Left, Middle and Right spots or to
        /// the background for Cook and Sit spots, and then places it. A CookSpot also shows the
        /// tool animator. Throws KeyNotFoundException if the row's Spot is not a spot name.
        /// </summary>
        private void AssignSceneSpot(GameObject gameObject, TriggerEventCharacter triggerEventCharacter)
        {
            gameObject.SetActive(true);
            switch (triggerEventCharacter.Spot)
            {
                case "LeftSpot":
                case "MiddleSpot":
                case "RightSpot":
                    gameObject.transform.SetParent(FgContainer);
                    break;
                case "CookSpot":
                    ToolAnimator.gameObject.SetActive(true);
                    gameObject.transform.SetParent(BgCharacterContainer);
                    break;
                case "SitSpot":
                    gameObject.transform.SetParent(BgCharacterContainer);
                    break;
            }
            if (triggerEventCharacter.MoveIn)
            {
                // Move-in characters start off to the side (200 units left, 400 right or 200
                // right) and slide along x to the spot over 0.6 s. Cook and Sit spots get no
                // offset and slide from wherever they already are.
                switch (triggerEventCharacter.Spot)
                {
                    case "LeftSpot":
                        gameObject.transform.position = _sceneSpotDict[triggerEventCharacter.Spot].position - new Vector3(200, 0, 0);
                        break;
                    case "MiddleSpot":
                        gameObject.transform.position = _sceneSpotDict[triggerEventCharacter.Spot].position + new Vector3(400, 0, 0);
                        break;
                    case "RightSpot":
                        gameObject.transform.position = _sceneSpotDict[triggerEventCharacter.Spot].position + new Vector3(200, 0, 0);
                        break;
                }
                // Objects whose name contains "Pet" sit 3 units lower than the spot in both
                // branches; the x-only tween keeps that offset.
                if (gameObject.name.Contains("Pet"))
                {
                    gameObject.transform.position = gameObject.transform.position - new Vector3(0, 3, 0);
                }
                gameObject.transform.DOMoveX(_sceneSpotDict[triggerEventCharacter.Spot].position.x, 0.60f, false).SetEase(Ease.OutQuad);
            }
            else
            {
                gameObject.transform.position = _sceneSpotDict[triggerEventCharacter.Spot].position;
                if (gameObject.name.Contains("Pet"))
                {
                    gameObject.transform.position = gameObject.transform.position - new Vector3(0, 3, 0);
                }
            }
        }

        /// <summary>
        /// Fades this panel's own overlay to black over 0.5 s, runs the callback, holds 0.1 s, then
        /// fades back over 0.5 s. The tweens use SetUpdate(true), so they run unscaled like the
        /// waits. A second call before the first ends replaces the stored callback.
        /// </summary>
        public void ShowBlackOutOverlay(System.Action callback = null)
        {
            _transitionCallback = callback;
            BlackOverlay.color = new Color(0, 0, 0, 0);
            StartCoroutine(BlackOutAnimation());
        }

        private IEnumerator BlackOutAnimation()
        {
            BlackOverlay.DOColor(new Color(0, 0, 0, 1), 0.5f).SetUpdate(true);
            yield return new WaitForSecondsRealtime(0.5f);

            if (_transitionCallback != null)
            {
                _transitionCallback();
            }
            yield return new WaitForSecondsRealtime(0.1f);
            BlackOverlay.DOColor(new Color(0, 0, 0, 0), 0.5f).SetUpdate(true);
            yield return new WaitForSecondsRealtime(0.5f);

            yield break;
        }

        public void OnYesButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Tracking, the trigger-count update and the achievements run before the input branch,
            // so a video click that ends with no ad is still counted.
            UserService.TrackStats("triggerevent_{0}", "yes", _triggerEvent.TriggerEventId.ToString(), string.Empty); 
            // This runs before the TransitionYes scene reads TriggerCount, so any change it makes
            // is seen by the reward check in SceneAnimation.
            UserService.UpdateTriggerCount(_triggerEvent.TriggerEventId);
            if (_triggerEvent.TriggerEventType == "Pet")
            {
                UserService.UpdateAchievementAmount("PetEvent", 1);
            }
            if (_triggerEvent.RewardTriggerCount > 0 && _triggerEvent.NpcId == 4)
            {
                UserService.UpdateAchievementAmount("CharityEvent", 1);
            }
            switch (_triggerEvent.InputType)
            {
                case "Coin":
                case "Gem":
                case "Cash":
                    // Currency is spent without a new balance check; the Intro scene disabled the
                    // button when the player could not pay.
                    UserService.SpendCurrency(_triggerEvent.InputType, _triggerEvent.InputAmount);
                    _currentSceneType = "TransitionYes";
                    ViewManager.GameOverlayView.ShowBlackOutOverlay(UpdateNextSceneAnimation);
                    break;
                case "Ingredient":
                    UserService.SpendIngredient(_sceneIngredient.IngredientId, 1);
                    _currentSceneType = "TransitionYes";
                    ViewManager.GameOverlayView.ShowBlackOutOverlay(UpdateNextSceneAnimation);
                    break;
                case "Video":
                    // With the cheat flag the ad is skipped and treated as watched.
                    if (UserService.CheatSkipVideo)
                    {
                        HandleAdsWatched();
                    }
                    else if (AdsService == null ||
                        !AdsService.HasAds(ProjectApplicationDetails.CurrentDetails.DefaultAdZoneKey))
                    {
                        ViewManager.NoAdsPanelView.Show(true);
                        ViewManager.NoAdsPanelView.Init();
                    }
                    else if (!_adsWatched)
                    {
                        // Set before PlayAd so that taps during the ad do nothing; sound is paused
                        // for the ad and resumed in the callback whatever the result.
                        _adsWatched = true;
                        SoundManager.Pause();
                        AdsService.PlayAd(ProjectApplicationDetails.CurrentDetails.DefaultAdZoneKey, (played) =>
                        {
                            SoundManager.Resume();
                            if (played)
                            {
                                HandleAdsWatched();
                            }
                            else
                            {
                                // An ad that did not play clears the flag so the player can try
                                // again; only a played ad moves on to the transition.
                                _adsWatched = false;
                            }
                        });
                    }
                    break;
                default:
                    _currentSceneType = "TransitionYes";
                    ViewManager.GameOverlayView.ShowBlackOutOverlay(UpdateNextSceneAnimation);
                    break;
            }
        }

        /// <summary>
        /// Shared end of the video path: counts the watch and starts the Yes transition behind a
        /// blackout.
        /// </summary>
        void HandleAdsWatched()
        {
            UserService.UpdateAchievementAmount("WatchVideo", 1);
            _currentSceneType = "TransitionYes";
            ViewManager.GameOverlayView.ShowBlackOutOverlay(UpdateNextSceneAnimation);
        }

        public void OnNoButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.TrackStats("triggerevent_{0}", "no", _triggerEvent.TriggerEventId.ToString(), string.Empty);
            _currentSceneType = "TransitionNo";
            ViewManager.GameOverlayView.ShowBlackOutOverlay(UpdateNextSceneAnimation);
        }

        /// <summary>
        /// Maps the current result scene to its option. Confirm is visible only in those four
        /// scenes, so output is set here, although the YesReward entry can be null for events
        /// without that option.
        /// </summary>
        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            TriggerEventOption output = null;
            switch (_currentSceneType)
            {
                case "ResultYes1":
                    output = _triggerEventOptionDict["Yes1"];
                    break;
                case "ResultYes2":
                    output = _triggerEventOptionDict["Yes2"];
                    break;
                case "ResultYesReward":
                    output = _triggerEventOptionDict["YesReward"];
                    break;
                case "ResultNo":
                    output = _triggerEventOptionDict["No"];
                    break;
            }
            switch (output.OutputType)
            {
                // EarnFV closes the panel first, then upgrades the chosen recipe by the option's
                // amount cast to int and shows the gacha result.
                case "EarnFV":
                    Close();
                    ViewManager.GachaRecipeResultPanelView.Show(true);
                    ViewManager.GachaRecipeResultPanelView.Init(UserService.TriggerEventUpgradeRecipe(_sceneRecipe, (int)output.OutputAmount));
                    break;
                case "None":
                    // "None" has no result panel; the scene-switch overlay to "Restaurant" runs
                    // Close and brings back the map music.
                    ViewManager.GameOverlayView.ShowSwitchSceneOverlay(() => {
                        Close();
                        ViewManager.ResumeMapMusic();
                    }, "Restaurant");
                    break;
                default:
                    ViewManager.TriggerEventResultPanelView.Show(true);
                    // Only EarnIngredient passes an ingredient id to the result panel; all other
                    // outputs pass 0.
                    if (output.OutputType == "EarnIngredient")
                    {
                        ViewManager.TriggerEventResultPanelView.Init(output, _sceneIngredient.IngredientId);
                    }
                    else
                    {
                        ViewManager.TriggerEventResultPanelView.Init(output, 0);
                    }
                    break;
            }
        }

        /// <summary>
        /// Undoes Init: resets NPC state for NPC events, puts the map back to Kitchen and ends its
        /// cutscene, shows the HUD and restores the saved camera position before the base panel
        /// closes.
        /// </summary>
        public override void Close()
        {
            if (_triggerEvent.TriggerEventType == "Npc")
            {
                UserService.ResetNpc();
            }
            ViewManager.MapView.UpdateMap("Kitchen");
            ViewManager.MapView.LeaveCutsceneAnimation();
            ViewManager.HUDView.gameObject.SetActive(true);
            Camera.main.transform.position = _originalCameraPosition;
            base.Close();
        }
    }
}
