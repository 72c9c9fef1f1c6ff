/*
 * Runs the kitchen and restaurant scene: it builds cook spot views, spawns the player and keeps
 * sprites, the pet and the gem box in step with user data. Init gathers the data, builds views and
 * subscribes handlers. Each handler is also called once by hand so the current values show at
 * once. Update turns taps into 2D raycasts that open edit panels, start cooking actions, collect
 * gems or start petting the pet. The _editMode and _cutsceneEntered flags decide what may show.
 * GetNextWaypoint picks the player's next random stop between the stand spot and the check spots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using QUARENEX.Business;
using Melsatra;
using UnityEngine;

namespace QUARENEX.Views {
    public class MapView : BaseView {
        [Header("Kitchen")]
        public GameObject KitchenContainer;
        public SpriteRenderer KitchenBackground;           
        public SpriteRenderer KitchenBackgroundTop; 
        public SpriteRenderer KitchenWindow;
        public SpriteRenderer KitchenDecoration1;
        public SpriteRenderer KitchenDecoration2;
        public SpriteRenderer KitchenDecoration3;
        public SpriteRenderer KitchenDecoration4;
        public SpriteRenderer KitchenTable;
        public PetAnimator KitchenPet;
        public CollectAnimator CollectGemAnimator;
        public GameObject PlayerPrefab;
        
        [Header("Restaurant")]
        public GameObject RestaurantContainer;
        public SpriteRenderer RestaurantBackground;
        public SpriteRenderer RestaurantBackgroundTop;
        public SpriteRenderer RestaurantTable;
        public SpriteRenderer GuestChair1;
        public SpriteRenderer GuestChair2;
        public SpriteRenderer NpcChair;

        [Header("Edit")]
        public PlayerAnimator EditPlayerAnimator;

        [Header("Cook Spot")]
        public GameObject CookSpotContainer;
        public GameObject CookSpotPrefab;
        /// <summary>
        /// Slots for cook spot views, indexed by the 1-based Spot number minus one.
        /// </summary>
        public List<Transform> CookSpotTransformList;
        public List<CookSpotView> CookSpotList;

        [Header("Player Spot")]
        public List<Transform> PlayerSpotList;
        
        /// <summary>
        /// Built from PlayerSpotList in Init, keyed by GameObject name.
        /// </summary>
        private Dictionary<string, Transform> _playerSpotDict;

        /// <summary>
        /// Set only at the end of Init, so Update does nothing until every view and subscription
        /// exists.
        /// </summary>
        private bool _inited;
        private bool _editMode;
        /// <summary>
        /// True between EnterCutsceneAnimation and LeaveCutsceneAnimation. While it is set,
        /// UpdateShowCollectGemAnimator keeps the gem box hidden.
        /// </summary>
        private bool _cutsceneEntered;
        /// <summary>
        /// True while the pet is being held after a tap on it in the Idle animation.
        /// </summary>
        private bool _isHolding;
        /// <summary>
        /// Screen-pixel path length the pointer has moved during the current pet hold. Above 1500
        /// the pet plays HeartGood.
        /// </summary>
        private float _distance = 0;
        /// <summary>
        /// Last pointer position sampled during a hold, used to add up _distance between frames.
        /// </summary>
        private Vector3 oldPosition;

        
        public UserData UserData { get; set; }
        public UserCustomizationSpot PetSpot { get; set; }
        public PlayerView PlayerView { get; set; }

        /// <summary>
        /// The steps run in this order because each relies on the last. PetSpot must be set before
        /// InitCustomization, since the pet branch of AssignCustomization reads it. _playerSpotDict
        /// must exist before InitPlayer looks up KitchenStandSpot. CookSpotList must exist before
        /// OnDinerLevelChanged loops over it.
        /// </summary>
        public void Init() {
            UserData = UserService.UserData;
            PetSpot = UserService.GetUserCustomizationSpot("KitchenPet");
            _playerSpotDict = PlayerSpotList.ToDictionary(x => x.gameObject.name);

            InitCustomization();
            InitCookSpot();
            InitPlayer();
            UpdateMap("Kitchen");

            AddDisposable(PropertyWeakSubscription.Subscribe(UserData, () => UserData.DinerLevel, OnDinerLevelChanged));
            OnDinerLevelChanged();

            AddDisposable(PropertyWeakSubscription.Subscribe(PetSpot, () => PetSpot.RemainPetWaitTime, OnRemainPetWaitTimeChanged));
            OnRemainPetWaitTimeChanged();

            CollectGemAnimator.Init("gem_box_SkeletonData", "Ready", true);
            AddDisposable(PropertyWeakSubscription.Subscribe(UserData, () => UserData.PassiveGem, UpdateShowCollectGemAnimator));
            UpdateShowCollectGemAnimator();

            AddDisposable(PropertyWeakSubscription.Subscribe(UserData, () => UserData.PassiveGemRemainTime,
                OnPassiveGemRemainTimeChanged));
            OnPassiveGemRemainTimeChanged();

            _inited = true;
        }

        /// <summary>
        /// The spot itself goes to the shared OnCustomizationIdChanged handler as its state
        /// argument, so one handler can tell which spot changed. Each spot is also applied once at
        /// once.
        /// </summary>
        public void InitCustomization() {
            foreach (var userCustomizationSpot in UserService.UserCustomizationSpotList) {
                AddDisposable(PropertyWeakSubscription.Subscribe(userCustomizationSpot,
                    () => userCustomizationSpot.CustomizationId, OnCustomizationIdChanged, userCustomizationSpot));
                AssignCustomization(userCustomizationSpot);
            }
        }

        /// <summary>
        /// Spot numbers start at 1, so Spot 3 goes under CookSpotTransformList[2]. A Spot larger
        /// than the list count throws ArgumentOutOfRangeException.
        /// </summary>
        public void InitCookSpot() {
            CookSpotList = UserService.UserCookSpotList
                .Select(x => CreateCookSpotView(x, CookSpotTransformList[x.Spot - 1])).ToList();
        }

        /// <summary>
        /// LINQ First throws InvalidOperationException if no view wraps the given cook spot. The
        /// same holds in CollectCookSpot.
        /// </summary>
        public void RushCookSpot(UserCookSpot userCookSpot) {
            CookSpotList.First(x => x.UserCookSpot == userCookSpot).PlayRushAnimation();
        }

        public void CollectCookSpot(UserCookSpot userCookSpot) {
            CookSpotList.First(x => x.UserCookSpot == userCookSpot).PlayCollectAnimation();
        }

        /// <summary>
        /// Instantiates the prefab as a child of the slot transform, so it takes the slot's
        /// position. It then binds the data to the new view.
        /// </summary>
        public CookSpotView CreateCookSpotView(UserCookSpot userCookSpot, Transform parent) {
            var instance = Instantiate(CookSpotPrefab, parent);
            var cookSpotView = instance.GetComponent<CookSpotView>();
            cookSpotView.Init(userCookSpot);
            return cookSpotView;
        }

        /// <summary>
        /// Reuses an existing PlayerView when InitPlayer runs again, so only one player object is
        /// created.
        /// </summary>
        public void InitPlayer() {
            if (PlayerView == null) {
                var instance = Instantiate(PlayerPrefab, KitchenContainer.transform);
                PlayerView = instance.GetComponent<PlayerView>();
            }

            PlayerView.Init(_playerSpotDict["KitchenStandSpot"]);
            
            EditPlayerAnimator.gameObject.SetActive(false);
            EditPlayerAnimator.Init("Animations/SkeletonData/Player/player_SkeletonData");
            EditPlayerAnimator.transform.position = _playerSpotDict["KitchenStandSpot"].position;
        }

        /// <summary>
        /// Maps the current waypoint name to the next one. From the stand spot, it goes to a random
        /// cook spot with RemainTime over 10, or returns null if there is none. From CheckSpotN,
        /// there is a 50% chance to move to such a spot other than N; otherwise, or if none
        /// qualifies, it goes back to the stand spot. Example: at CheckSpot2 the roll is 0.7, and
        /// spots 1 and 3 have RemainTime 30 and 5. Only spot 1 qualifies, so the result is
        /// CheckSpot1.
        /// </summary>
        public Transform GetNextWaypoint(Transform currentWaypoint) {
            CookSpotView targetCookSpot = null;
            
            switch (currentWaypoint.name) {
                case "KitchenStandSpot":
                    // Sorting by a fresh random key per element shuffles the candidates.
                    // FirstOrDefault then yields one at random, or null when the filter leaves
                    // none.
                    targetCookSpot = CookSpotList.Where(x => x.UserCookSpot.RemainTime > 10).OrderBy(x=>SecureRandom.value).FirstOrDefault();
                    break;
                
                case "CheckSpot1":
                    if (SecureRandom.value > 0.5f) {
                        targetCookSpot = CookSpotList.Where(x => x.UserCookSpot.RemainTime > 10 && x.UserCookSpot.Spot != 1).OrderBy(x=>SecureRandom.value).FirstOrDefault();
                    }
                    break;
                
                case "CheckSpot2":                        
                    if (SecureRandom.value > 0.5f) {
                        targetCookSpot = CookSpotList.Where(x => x.UserCookSpot.RemainTime > 10 && x.UserCookSpot.Spot != 2).OrderBy(x=>SecureRandom.value).FirstOrDefault();
                    }
                    break;
                
                case "CheckSpot3":                        
                    if (SecureRandom.value > 0.5f) {
                        targetCookSpot = CookSpotList.Where(x => x.UserCookSpot.RemainTime > 10 && x.UserCookSpot.Spot != 3).OrderBy(x=>SecureRandom.value).FirstOrDefault();
                    }
                    break;

                // Any name not listed sends the player back to the stand spot, with no cook spot
                // check.
                default:
                    return _playerSpotDict["KitchenStandSpot"];
            }

            if (targetCookSpot != null) {
                // The dictionary key is built from the spot number, for example Spot 3 gives
                // "CheckSpot3".
                return _playerSpotDict["CheckSpot"+targetCookSpot.UserCookSpot.Spot];
            } 

            // Null is returned only here: the player starts at the stand spot and no cook spot has
            // more than 10 left.
            if (currentWaypoint.name == "KitchenStandSpot") {
                return null;
            }
                
            return _playerSpotDict["KitchenStandSpot"];
        }

        /// <summary>
        /// Any string other than "Kitchen" or "Restaurant" hides both containers.
        /// </summary>
        public void UpdateMap(string mapType) {
            KitchenContainer.SetActive(mapType == "Kitchen");
            RestaurantContainer.SetActive(mapType == "Restaurant");
        }

        public void OnEditModeUpdated(bool editMode) {
            CookSpotContainer.SetActive(!editMode);
            _editMode = editMode;
            if (KitchenContainer.activeSelf) {
                if (editMode) {
                    UpdateEditModePlayer();
                    EditPlayerAnimator.gameObject.SetActive(true);
                    PlayerView.gameObject.SetActive(false);
                    CollectGemAnimator.gameObject.SetActive(false);
                    // The pet is forced to Idle so it does not show Ready while editing.
                    // OnRemainPetWaitTimeChanged returns early while _editMode is set, so it will
                    // not switch the pet back.
                    if (KitchenPet.gameObject.activeSelf) {
                        KitchenPet.PlayAnimation("Idle");
                    }
                }
                else {
                    EditPlayerAnimator.StopAnimation();
                    EditPlayerAnimator.gameObject.SetActive(false);
                    PlayerView.gameObject.SetActive(true);
                    UpdateShowCollectGemAnimator();
                    if (KitchenPet.gameObject.activeSelf) {
                        // Now that _editMode is false, this puts back Ready or Idle to match the
                        // current wait time.
                        OnRemainPetWaitTimeChanged();
                    }
                }
            }
        }

        public void UpdateEditModePlayer() {
            EditPlayerAnimator.UpdatePlayerSkin(PlayerView.PlayerHead.CustomizationId,
                PlayerView.PlayerBody.CustomizationId, PlayerView.PlayerHat.CustomizationId);
            EditPlayerAnimator.PlayAnimation("IdleUI");
        }

        /// <summary>
        /// The state object is the spot passed in InitCustomization. The as cast gives null for any
        /// other type.
        /// </summary>
        public void OnCustomizationIdChanged(object userCustomizationSpot) {
            AssignCustomization(userCustomizationSpot as UserCustomizationSpot);
        }

        /// <summary>
        /// Tells each cook spot about the new level, then resyncs whether the pet is shown.
        /// </summary>
        public void OnDinerLevelChanged() {
            foreach (var cookSpot in CookSpotList) {
                cookSpot.OnDinerLevelChanged();
            }
            
            UpdateKitchenPet();
        }

        /// <summary>
        /// The pet shows only while its spot has a customization.
        /// </summary>
        private void UpdateKitchenPet() {
            KitchenPet.gameObject.SetActive(PetSpot.Customization != null);
        }

        /// <summary>
        /// Returns early, in this order, if there is no pet, the pet is being held, or edit mode is
        /// on. A zero wait time shows Ready. Any other wait time shows Idle, unless Idle or
        /// HeartGood is already playing. Example: wait 0 while Idle plays Ready; wait 30 while
        /// Ready goes back to Idle.
        /// </summary>
        public void OnRemainPetWaitTimeChanged() {
            if (PetSpot.Customization == null) return;
            if (KitchenPet.CurrentAnimation == "IdleHold") return;
            if (_editMode) return;
            
            if (PetSpot.RemainPetWaitTime == 0) {
                if (KitchenPet.CurrentAnimation != "Ready") {
                    KitchenPet.PlayAnimation("Ready");
                }
            } else {
                if (KitchenPet.CurrentAnimation != "Idle" && KitchenPet.CurrentAnimation != "IdleHold" && KitchenPet.CurrentAnimation != "HeartGood") {
                    KitchenPet.PlayAnimation("Idle");
                }
            }
        }

        /// <summary>
        /// Edit mode and cutscenes always hide the gem box. Otherwise it shows only when gems are
        /// pending and the timer has run out. Example: PassiveGem 5 with time left 0 shows it; time
        /// left 12 hides it.
        /// </summary>
        public void UpdateShowCollectGemAnimator() {
            if (_editMode || _cutsceneEntered) {
                CollectGemAnimator.gameObject.SetActive(false);
                return;
            }

            CollectGemAnimator.gameObject.SetActive(UserData.PassiveGem > 0 && UserData.PassiveGemRemainTime == 0);
        }

        /// <summary>
        /// When gems become collectable, the box is shown and Ready is replayed. Otherwise it is
        /// hidden if it was showing.
        /// </summary>
        public void OnPassiveGemRemainTimeChanged() {
            if (UserData.PassiveGemRemainTime == 0 && UserData.PassiveGem > 0) {
                UpdateShowCollectGemAnimator();
                CollectGemAnimator.PlayAnimation("Ready");
            } else if (CollectGemAnimator.gameObject.activeSelf) {
                CollectGemAnimator.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// A forced customization takes the place of the spot's own one for the sprite. The spot's
        /// CustomizationType picks which renderer changes, and unknown types change nothing.
        /// </summary>
        public void AssignCustomization(UserCustomizationSpot userCustomizationSpot, UserCustomization forcedCustomization = null) {
            var customization = forcedCustomization != null
                ? forcedCustomization.Customization
                : userCustomizationSpot.Customization;
            switch (userCustomizationSpot.CustomizationType) {
                // Backgrounds are loaded from Resources as two sprites: the icon name and the icon
                // name plus "_top". UnloadUnusedAssets then frees loaded assets that are no longer
                // referenced, such as the replaced background.
                case "KitchenBackground":
                    KitchenBackground.sprite = Resources.Load<Sprite>("Textures/Decorations/" + customization.Icon);
                    KitchenBackgroundTop.sprite =
                        Resources.Load<Sprite>("Textures/Decorations/" + customization.Icon + "_top");
                    Resources.UnloadUnusedAssets();
                    break;
                case "KitchenWindow":
                    // Window, decorations and table come from the shared decoration atlas by icon
                    // name.
                    KitchenWindow.sprite = ViewManager.DecorationAtlas.GetSprite(customization.Icon);
                    break;
                case "KitchenDecoration1":
                    KitchenDecoration1.sprite = ViewManager.DecorationAtlas.GetSprite(customization.Icon);
                    break;
                case "KitchenDecoration2":
                    KitchenDecoration2.sprite = ViewManager.DecorationAtlas.GetSprite(customization.Icon);
                    break;
                case "KitchenDecoration3":
                    KitchenDecoration3.sprite = ViewManager.DecorationAtlas.GetSprite(customization.Icon);
                    break;
                case "KitchenDecoration4":
                    KitchenDecoration4.sprite = ViewManager.DecorationAtlas.GetSprite(customization.Icon);
                    break;
                case "KitchenTable":
                    KitchenTable.sprite = ViewManager.DecorationAtlas.GetSprite(customization.Icon);
                    break;
                // A null customization leaves the pet as it was. UpdateKitchenPet still reads
                // PetSpot, not the forced value, so a forced pet shows only if the spot has its
                // own customization.
                case "KitchenPet":
                    if (customization != null)
                        KitchenPet.Init(customization.CustomizationId, "Idle");
                    UpdateKitchenPet();
                    break;
            }
        }

        /// <summary>
        /// Hides tables, player, pet, gem box and cook spots. Setting _cutsceneEntered first keeps
        /// the gem box from being shown again during the cutscene.
        /// </summary>
        public void EnterCutsceneAnimation(string cutsceneType) {
            _cutsceneEntered = true;
            RestaurantTable.gameObject.SetActive(false);
            KitchenTable.gameObject.SetActive(false);
            PlayerView.gameObject.SetActive(false);
            KitchenPet.gameObject.SetActive(false);
            CollectGemAnimator.gameObject.SetActive(false);
            CookSpotContainer.SetActive(false);
            switch (cutsceneType) {
                // Only these three cutscene types swap the guest chairs for the NPC chair. Other
                // types leave the chairs as they are.
                case "FoodQuiz":
                case "TriggerEvent":
                case "ChefChallenge":
                    NpcChair.gameObject.SetActive(true);
                    GuestChair1.gameObject.SetActive(false);
                    GuestChair2.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// _cutsceneEntered is cleared before UpdateShowCollectGemAnimator, so the gem box can show
        /// again. The pet comes back only if its spot has a customization.
        /// </summary>
        public void LeaveCutsceneAnimation() {
            _cutsceneEntered = false;
            RestaurantTable.gameObject.SetActive(true);
            KitchenTable.gameObject.SetActive(true);
            PlayerView.gameObject.SetActive(true);
            KitchenPet.gameObject.SetActive(PetSpot.Customization != null);
            UpdateShowCollectGemAnimator();
            CookSpotContainer.SetActive(true);
            NpcChair.gameObject.SetActive(false);
            GuestChair1.gameObject.SetActive(true);
            GuestChair2.gameObject.SetActive(true);
        }

        public void Update() {
            if (!_inited) return;
            
            if (Input.GetKeyUp(KeyCode.Escape)) {
                ViewManager.OnBackButtonClick();
            }

            // A press first closes any info overlay, then acts on what lies under the pointer.
            if (Input.GetMouseButtonDown(0)) {
                if (ViewManager.GameOverlayView != null) ViewManager.GameOverlayView.CheckHideInfoOverlay();
                DoRayCast();
            }

            // While holding, the hold continues only as long as the pointer stays over the
            // collider named KitchenPet.
            if (_isHolding) {
                if (GetRayCastObjectName() == "KitchenPet") {
                    if (oldPosition != Input.mousePosition) {
                        // Adds the pixel distance moved since the last frame. Moves of 600, 500
                        // and 450 make 1550, which is past the 1500 limit.
                        _distance += Vector3.Distance(Input.mousePosition, oldPosition);
                        oldPosition = Input.mousePosition;
                    }

                    // Also requiring IdleHold makes HeartGood start once: after that call, the
                    // current animation is no longer IdleHold.
                    if (_distance > 1500f && KitchenPet.CurrentAnimation == "IdleHold") {
                        KitchenPet.StopAnimation();
                        // When HeartGood ends, the hold is cleared and the pet goes back to Idle
                        // or Ready as the wait time requires.
                        KitchenPet.PlayAnimation("HeartGood", false, () => {
                            ResetHold();
                            KitchenPet.PlayAnimation("Idle");
                            OnRemainPetWaitTimeChanged();
                        });
                    }

                    if (Input.GetMouseButtonUp(0)) {
                        ResetHold();
                    }
                } else {
                    // Moving off the pet ends the hold.
                    ResetHold();
                }
            }
        }

        /// <summary>
        /// Puts the collider back to 2 by 2; a hold grows it to 4 by 4 so the pointer stays on the
        /// pet while dragging. Below 1500 the pet goes straight back to Idle or Ready. At 1500 or
        /// more, the HeartGood completion handler restores the pet instead.
        /// </summary>
        private void ResetHold() {
            _isHolding = false;
            KitchenPet.GetComponent<BoxCollider2D>().size = new Vector2(2, 2);
            if (_distance < 1500) {
                _distance = 0;
                KitchenPet.PlayAnimation("Idle");
                OnRemainPetWaitTimeChanged();
            }
        }

        /// <summary>
        /// Counts any EventSystem raycast hit at the pointer as being over UI.
        /// </summary>
        private bool IsPointerOverUIObject() {
            var eventDataCurrentPosition = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            var results = new List<UnityEngine.EventSystems.RaycastResult>();
            UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
            return results.Count > 0;
        }
        
        /// <summary>
        /// Gives the name of the 2D collider under the pointer, or an empty string when UI covers
        /// it or nothing is hit. A zero-direction raycast tests only the point itself.
        /// </summary>
        public string GetRayCastObjectName() {
            if (!IsPointerOverUIObject()) {
                var mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                var ray = new Vector2(mousePosition.x, mousePosition.y);
                RaycastHit2D hit = Physics2D.Raycast(ray, Vector2.zero);
                if (hit.collider != null) {
                    return hit.collider.gameObject.name;
                }
            }

            return string.Empty;
        }
        
        /// <summary>
        /// Taps on UI are ignored. In the Edit menu, a blackout overlay runs first. Then a collider
        /// with "Player" in its name opens player customization at PlayerHead, the gem box does
        /// nothing, and any other collider opens the decoration panel for its name. The tracking
        /// key is the name in lower case, for example "firstopen_edit_kitchenwindow".
        /// </summary>
        public void DoRayCast() {
            if (IsPointerOverUIObject()) {
                return;
            }

            var mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            var ray = new Vector2(mousePosition.x, mousePosition.y);
            RaycastHit2D hit = Physics2D.Raycast(ray, Vector2.zero);
            if (hit.collider != null) {
                if (ViewManager.HUDView.CurrentMenuType == "Edit") {
                    ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() => {
                                                                            if ((hit.collider.gameObject.name.Contains("Player"))) {
                                                                                UserService.TrackFirstOpenStats("firstopen_edit_player");
                                                                                ViewManager.PlayerCustomizationPanelView.Init("PlayerHead");
                                                                                ViewManager.PlayerCustomizationPanelView.Show(true);
                                                                            } else {
                                                                                if (hit.collider.gameObject.name.Contains("CollectGemAnimator")) {
                                                                                    
                                                                                } else {
                                                                                    UserService.TrackFirstOpenStats("firstopen_edit_" + hit.collider.gameObject.name.ToLower());
                                                                                    ViewManager.DecorationPanelView.Init(hit.collider.gameObject.name);
                                                                                    ViewManager.DecorationPanelView.Show(true);
                                                                                }
                                                                            }
                                                                        });
                }
                else {
                    // Outside edit mode, the collider's name selects the action: cook spot click,
                    // gem collection, or pet hold or reward.
                    if (hit.collider.gameObject.name.Contains("CookSpot")) {
                        hit.collider.gameObject.GetComponent<CookSpotView>().OnCookSpotClicked();                  
                    } 
                    else if (hit.collider.gameObject.name.Contains("CollectGemAnimator")) {
                        // Collection needs the timer at zero. The blocker stays up through the
                        // Open animation and the white-out, and then the gems are collected and
                        // the earn panel shows their total.
                        if (UserData.PassiveGemRemainTime == 0) {
                            ViewManager.GameOverlayView.ShowBlocker();
                            CollectGemAnimator.PlayAnimation("Open", false, () => {
                                                                               ViewManager.GameOverlayView.ShowWhiteOutOverlay(() => {
                                                                                                                               UserService.CollectPassiveGem();
                                                                                                                               ViewManager.EarnPanelView.Show(true);
                                                                                                                               ViewManager.EarnPanelView.Init("Gem", UserService.GetTotalPassiveGem());
                                                                                                                           });
                                                                           });
                        }
                    }
                    else if (hit.collider.gameObject.name == "KitchenPet" && KitchenPet.CurrentAnimation == "Idle") {
                        // Tapping an Idle pet starts a hold. The collider is enlarged, and the
                        // drag distance and last position are reset for Update to build on.
                        KitchenPet.GetComponent<BoxCollider2D>().size = new Vector2(4, 4);                  
                        KitchenPet.PlayAnimation("IdleHold");
                        _distance = 0;                  
                        oldPosition = Input.mousePosition;                  
                        _isHolding = true;
                    }
                    else if (hit.collider.gameObject.name == "KitchenPet" && KitchenPet.CurrentAnimation == "Ready") {
                        // Tapping a Ready pet blocks input, plays HeartGreat once, and 1.5 seconds
                        // later runs ShowPetTriggerEvent through MonoBehaviour.Invoke by method
                        // name.
                        ViewManager.GameOverlayView.ShowBlocker();
                        
                        KitchenPet.StopAnimation();
                        KitchenPet.PlayAnimation("HeartGreat", false);
                        Invoke(nameof(ShowPetTriggerEvent), 1.5f);
                    }
                }
            }
        }

        /// <summary>
        /// Picks a random event of the "Pet" kind. When there is one, it switches scene to the map
        /// type of the event's "Intro" scene and opens the event panel.
        /// </summary>
        private void ShowPetTriggerEvent() {
            var triggerEvent = UserService.GetRandomTriggerEvent("Pet");
            // With no pet event available, nothing opens after the animation: the blocker goes and
            // the pet is ready again.
            if (triggerEvent != null) {
                // LINQ First throws if the event has no scene whose SceneType is "Intro".
                var triggerEventSceneList = UserService.GetTriggerEventSceneList(triggerEvent.TriggerEventId);
                ViewManager.GameOverlayView.ShowSwitchSceneOverlay(() => {
                    ViewManager.TriggerEventPanelView.Show(true);
                    ViewManager.TriggerEventPanelView.Init(triggerEvent);
                }, triggerEventSceneList.First(x=>x.SceneType == "Intro").MapType);
            }
            else {
                ViewManager.GameOverlayView.HideOverlay();
                OnRemainPetWaitTimeChanged();
            }
        }
    }
}
