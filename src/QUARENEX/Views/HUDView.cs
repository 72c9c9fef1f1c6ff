/*
 * Drives the main game HUD: it shows currency, diner level, notices and event timers, and it opens
 * every panel reached from the kitchen screen. Init must run first. It caches the user data and
 * starter-pack objects, builds the buff and cook-spot views, and subscribes each watched property
 * to a handler. Each handler is also called once right away, so the HUD starts in step with
 * current values. Menu state is a string that ToggleMenu stores in CurrentMenuType, and the
 * tutorial and top-container logic reads it. InitIAPService registers purchase callbacks that
 * grant rewards, commit the save and report revenue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using QUARENEX.Services;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class HUDView : BaseUIView
    {
        /// <summary>
        /// Backing field for the lazily resolved Tenjin service; it stays null while SC has no
        /// registration.
        /// </summary>
        private TenjinService _TenjinService;
        public TenjinService TenjinService
        {
            // Calls TryResolve again on every access while the cached value is null, so a service
            // registered later is still picked up.
            get
            {
                if (_TenjinService == null)
                {
                    SC.TryResolve(out _TenjinService);
                }

                return _TenjinService;
            }
        }

        private AppsFlyerService _AppsFlyerService;
        public AppsFlyerService AppsFlyerService
        {
            // Resolved lazily like TenjinService; the purchase detail callback skips AppsFlyer
            // reporting while this returns null.
            get
            {
                if (_AppsFlyerService == null)
                {
                    SC.TryResolve(out _AppsFlyerService);
                }

                return _AppsFlyerService;
            }
        }

        private QUARENEXFacebookService _FacebookService;
        public QUARENEXFacebookService FacebookService
        {
            // Lazy lookup through TryResolve; Init calls CheckInviteSuccess on the result without
            // a null check.
            get
            {
                if (_FacebookService == null)
                {
                    SC.TryResolve(out _FacebookService);
                }

                return _FacebookService;
            }
        }

        private ServerEventService _ServerEventService;
        public ServerEventService ServerEventService
        {
            // Unlike the other service getters, this one uses Resolve rather than TryResolve; the
            // result is cached after the first non-null lookup.
            get
            {
                if (_ServerEventService == null)
                {
                    _ServerEventService = SC.Resolve<ServerEventService>();
                }

                return _ServerEventService;
            }
        }

        /// <summary>
        /// Cached by Init; most handlers below read these two fields, so none of them may run
        /// before Init.
        /// </summary>
        UserData _userData;
        UserStarterPack _userStarterPack;

        [Header("Main HUD")]
        public GameObject CurrencyContainer;
        public Text CoinText, GemText, CashText;
        public GameObject MainMenuTopContainer, AchievementNotice, OptionNotice, NewUpgradeNotice, NewToolNotice, NewPlayerSkillNotice, NewCustomizationNotice;
        public GameObject KitchenMenuContainer;
        public GameObject KitchenMenuTopContainer;
        public Button StarterPackButton;
        public Image StarterPackIcon;
        public Text StarterPackRemainTimeText;
        public Button EventPackButton;
        public Image EventPackIcon;
        public Text EventPackRemainTimeText;
        public Button FacebookConnectButton;
        public GameObject KitchenMenuBottomContainer;
        public Button MainChefChallengeButton;
        public Text DinerLevelText;
        public GameObject ChefChallengeProgressContainer;
        public Text ChefChallengeProgressText;
        public Button MainCookbookButton;
        public GameObject MainKitchenBottomFrame;
        public Button MainUpgradeButton;
        public Button MainShopButton;
        public GameObject ShopRefreshedBubble;
        public Button NpcButton;
        public Image NpcIcon;
        public Button EventButton;
        public GameObject EventBackground;
        public Text EventRemainTimeText;
        public GameObject EventLockedBackground;
        public Text EventUnlockDinerLevelText;
        public GameObject EventQuestCompletedNotice;

        [Header("Bottom Sub Menu")]
        public GameObject UpgradeMenuContainer;
        public Button PlayerSkillButton;
        public Image PlayerSkillBg;
        public Button ToolButton;
        public Image ToolBg;
        public Button BoosterButton;
        public Image BoosterBg;
        public GameObject EditMenuContainer;
        public GameObject NewCustomizationNoticeContainer;
        public GameObject NewPlayerCustomizationNotice;
        public GameObject NewBackgroundNotice, NewTableNotice, NewDecoration1Notice, NewDecoration2Notice, NewDecoration3Notice, NewDecoration4Notice, NewWindowNotice, NewPetNotice;

        [Header("Buff")]
        public LayoutGroup BuffElementGrid;
        public GameObject BuffElementPrefab;
        /// <summary>
        /// Filled by Init with one view per entry of UserService.UserBuffList, in list order.
        /// </summary>
        public List<HUDBuffElementView> _buffElementList;

        [Header("Cook Spot")]
        public HorizontalLayoutGroup CookSpotPopoverGrid;
        public CanvasGroup CookSpotCanvasGroup;
        public GameObject CookSpotPopoverPrefab;
        /// <summary>
        /// One popover per cook spot, created by Init; OnDinerLevelChanged, RefreshLanguage and
        /// OnCookSpotPopoverClick all iterate or search it.
        /// </summary>
        private List<CookSpotPopoverView> _cookSpotPopoverList;

        [Header("Pass IAP")]
        public Button PassIAPPanelButton;

        /// <summary>
        /// These four tutorial records are overwritten by UpdateTutorialBlock;
        /// UpdateMenuTopContainer reads FinishShopDialog, so it needs that call to have happened.
        /// </summary>
        public UserTutorial PreShopDialog;
        public UserTutorial ShopKeeperDialog;
        public UserTutorial FinishShopDialog;
        public UserTutorial FinishDialog;
        
        private Camera _UICamera;
        public Camera UICamera
        {
            // Finds the camera by tag on first access and caches it; an object tagged "UICamera"
            // with a Camera component must exist in the scene, or the GetComponent call on a null
            // result throws.
            get
            {
                if (_UICamera == null)
                {
                    _UICamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
                }

                return _UICamera;
            }
        }

        public void Init()
        {
            // Runs first because later steps, such as ToggleMenu through UpdateMenuTopContainer,
            // read the FinishShopDialog field that this call assigns.
            UpdateTutorialBlock();
            // The pass button needs both the finished FinishDialog tutorial and the config flag;
            // OnTutorialActionTypeChanged applies the same rule later if that tutorial finishes
            // during play.
            PassIAPPanelButton.gameObject.SetActive(UserService.IsTutorialFinished("FinishDialog") && ProjectApplicationDetails.CurrentDetails.EnablePassIAPPanel);
            
            // Starts hidden; OnDinerLevelChanged can reveal it once at diner level 2.
            HideFacebookConnectButton();

            _userData = UserService.UserData;
            _userStarterPack = UserService.UserStarterPack;

            // Each subscription is handed to AddDisposable, and its handler is then called
            // directly, so the text shows the current value and not only later changes.
            AddDisposable(_userData.Subscribe(() => _userData.UserCoin, OnUserCoinChanged));
            OnUserCoinChanged();

            AddDisposable(_userData.Subscribe(() => _userData.UserGem, OnUserGemChanged));
            OnUserGemChanged();

            AddDisposable(_userData.Subscribe(() => _userData.UserCash, OnUserCashChanged));
            OnUserCashChanged();
            
            // Instantiates one buff element under BuffElementGrid for each user buff.
            _buffElementList = UserService.UserBuffList.Select(x =>
            {
                return CreateBuffElementView(x);
            }).ToList();

            // Sorted by Spot descending, so spots 1, 2, 3 are instantiated as 3, 2, 1 and occupy
            // the grid's child order in that sequence.
            _cookSpotPopoverList = UserService.UserCookSpotList.OrderByDescending(x => x.Spot).Select(x =>
            {
                return CreateCookSpotPopoverView(x);
            }).ToList();
            
            // Must come after the popover list is built, because OnDinerLevelChanged loops over
            // _cookSpotPopoverList.
            AddDisposable(_userData.Subscribe(() => _userData.DinerLevel, OnDinerLevelChanged));
            OnDinerLevelChanged();
            
            AddDisposable(_userData.Subscribe(() => _userData.HasAchievementReward, OnHasAchievementRewardChanged));
            OnHasAchievementRewardChanged();
            
            // All three flags feed one handler, which recomputes the option notice from all of
            // them at once.
            AddDisposable(_userData.Subscribe(() => _userData.HasServerMail, UpdateOptionNotice));
            AddDisposable(_userData.Subscribe(() => _userData.HasUserRefund, UpdateOptionNotice));
            AddDisposable(_userData.Subscribe(() => _userData.HasFBReward, UpdateOptionNotice));
            UpdateOptionNotice();

            AddDisposable(_userData.Subscribe(() => _userData.ShowShopRefreshed, OnShowShopRefreshedChanged));
            OnShowShopRefreshedChanged();

            AddDisposable(_userData.Subscribe(() => _userData.CurrentNpc, OnCurrentNpcUpdated));
            OnCurrentNpcUpdated();

            AddDisposable(_userStarterPack.Subscribe(() => _userStarterPack.ActionType, OnStarterPackActionTypeChanged));
            OnStarterPackActionTypeChanged();
            AddDisposable(_userStarterPack.Subscribe(() => _userStarterPack.ActionRemainTime, OnStarterPackActionRemainTimeChanged));
            OnStarterPackActionRemainTimeChanged();

            // EventRemainTime gets no direct first call; OnServerEventIdChanged below covers it by
            // delegating to OnEventRemainTimeChanged when an event id is set.
            AddDisposable(_userData.Subscribe(() => _userData.EventRemainTime, OnEventRemainTimeChanged));
            AddDisposable(_userData.Subscribe(() => _userData.ServerEventId, OnServerEventIdChanged));
            OnServerEventIdChanged();

            AddDisposable(_userData.Subscribe(() => _userData.EventPackEventId, UpdateEventPackButton));
            UpdateEventPackButton();
            AddDisposable(_userData.Subscribe(() => _userData.EventPackRemainTime, OnEventPackRemainTimeChanged));
            OnEventPackRemainTimeChanged();

            AddDisposable(_userData.Subscribe(() => _userData.HasCompletedEventQuest, OnHasCompletedEventQuestChanged));
            OnHasCompletedEventQuestChanged();

            RefreshNewUpgradeNotice();
            RefreshNewCustomizationNotice();
            
            UpdateChefChallengeProgress();
            // Sets CurrentMenuType to "Kitchen" and starts the kitchen music; the top containers
            // can only show after this.
            ToggleMenu("Kitchen", true);
            InitIAPService();
            
            Debug.Log("unique identifier: " + SystemInfo.deviceUniqueIdentifier);
            
            // Projects the kitchen table's world position into viewport space with the main
            // camera, then back into world space with the UI camera. The HUD elements can then
            // line up with the table on screen.
            Vector3 screenpos = Camera.main.WorldToViewportPoint(ViewManager.MapView.KitchenTable.transform.position);
            Vector3 newPos = UICamera.ViewportToWorldPoint(screenpos);

            // Only the y coordinate is replaced. For example, a table at viewport y 0.4 moves both
            // containers to 40% of the UI camera's view height and keeps their x and z.
            NewCustomizationNoticeContainer.transform.position = new Vector3(NewCustomizationNoticeContainer.transform.position.x, newPos.y, NewCustomizationNoticeContainer.transform.position.z);
            CookSpotPopoverGrid.transform.position = new Vector3(CookSpotPopoverGrid.transform.position.x, newPos.y, CookSpotPopoverGrid.transform.position.z);
            var rt = CookSpotPopoverGrid.GetComponent<RectTransform>();
            // Lifts the cook-spot grid 110 units above the table line in its anchored space.
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y + 110);

            // Needs _cookSpotPopoverList, because RefreshLanguage loops over it.
            RefreshLanguage();
            
            // The advertising id callback only writes the id, the tracking flag and any error to
            // the log.
            Application.RequestAdvertisingIdentifierAsync(
                (string advertisingId, bool trackingEnabled, string error) =>
                {
                    Debug.Log("AdvertisingId: " + advertisingId + "  ---  " + trackingEnabled + " " + error);
                });
            
            // Once the invite check completes, the accepted count is stored through UserService,
            // and then the reward check runs on the stat that was just updated.
            FacebookService.CheckInviteSuccess(() =>
            {
                Debug.Log("fb accepted invite count: " + FacebookService.AcceptedInviteCount);

                UserService.UpdateFBInviteAcceptCount(FacebookService.AcceptedInviteCount);
                UserService.CheckUpdateFBInviteReward(UserService.UserStats.FBInviteAcceptCount);
            });
        }

        /// <summary>
        /// Parents the new instance to the buff grid; the prefab must carry a HUDBuffElementView,
        /// or view is null and Init throws.
        /// </summary>
        public HUDBuffElementView CreateBuffElementView(UserBuff userBuff)
        {
            GameObject popover = Instantiate(BuffElementPrefab, BuffElementGrid.transform);
            var view = popover.GetComponent<HUDBuffElementView>();
            view.Init(userBuff);

            return view;
        }

        /// <summary>
        /// Same pattern as CreateBuffElementView, using the cook-spot prefab and grid.
        /// </summary>
        public CookSpotPopoverView CreateCookSpotPopoverView(UserCookSpot userCookSpot)
        {
            GameObject popover = Instantiate(CookSpotPopoverPrefab, CookSpotPopoverGrid.transform);
            var view = popover.GetComponent<CookSpotPopoverView>();
            view.Init(userCookSpot);

            return view;
        }
        
        /// <summary>
        /// Finds the popover whose UserCookSpot equals the argument; First throws
        /// InvalidOperationException if no popover matches.
        /// </summary>
        public void OnCookSpotPopoverClick(UserCookSpot userCookSpot, bool withMagicPowder)
        {
            _cookSpotPopoverList.First(x => x.UserCookSpot == userCookSpot).OnPopoverClick(withMagicPowder);
        }

        /// <summary>
        /// The numerator counts every completed entry, and the denominator counts only entries with
        /// a ChefChallengeRecipe. For example, 3 completed of 10 linked recipes shows "3/10".
        /// </summary>
        public void UpdateChefChallengeProgress()
        {
            int obtainedCount = UserService.UserChefChallengeRecipeList.Count(x => x.Completed);

            int totalCount = UserService.UserChefChallengeRecipeList.Count(x => x.ChefChallengeRecipe != null);
            ChefChallengeProgressText.text = obtainedCount.ToString() + "/" + totalCount.ToString();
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
        /// Refreshes everything tied to the diner level: the level label, each cook-spot popover,
        /// the challenge progress, the one-time Facebook prompt and the event lock.
        /// </summary>
        public void OnDinerLevelChanged()
        {
            DinerLevelText.text = _userData.DinerLevel.ToString();

            foreach (CookSpotPopoverView popover in _cookSpotPopoverList)
            {
                popover.OnDinerLevelChanged();
            }

            // A null NextDinerLevel marks the last level, so the progress counter is hidden there.
            if (_userData.NextDinerLevel != null)
            {
                ChefChallengeProgressContainer.SetActive(true);
                UpdateChefChallengeProgress();
            }
            else
            {
                ChefChallengeProgressContainer.SetActive(false);
            }

            // The Facebook prompt appears only at exactly level 2, only once
            // (UpdateFacebookButtonShown records it), and only for a player who is not logged in.
            if (_userData.DinerLevel == 2 && !UserService.UserStats.FacebookButtonShown && !FacebookService.IsLoggedIn)
            {
                FacebookConnectButton.gameObject.SetActive(true);
                UserService.UpdateFacebookButtonShown();
            }

            // The config value is cast to int. With an unlock level of 5, level 4 shows the locked
            // background and disables the button component; level 5 shows the normal background
            // and enables it.
            int eventUnlockDinerLevel = (int)UserService.GetGeneralConfig("EventUnlockDinerLevel");
            EventBackground.gameObject.SetActive(_userData.DinerLevel >= eventUnlockDinerLevel);
            EventLockedBackground.gameObject.SetActive(_userData.DinerLevel < eventUnlockDinerLevel);
            EventButton.enabled = _userData.DinerLevel >= eventUnlockDinerLevel;
        }

        public void HideFacebookConnectButton()
        {
            FacebookConnectButton.gameObject.SetActive(false);
        }

        public void OnHasAchievementRewardChanged()
        {
            AchievementNotice.SetActive(_userData.HasAchievementReward);
        }

        public void UpdateOptionNotice()
        {
            // The option notice is lit if any one of refund, server mail or Facebook reward is
            // pending.
            OptionNotice.SetActive(
                _userData.HasUserRefund
                || _userData.HasServerMail
                || _userData.HasFBReward);
        }

        public void RefreshNewUpgradeNotice()
        {
            // The null argument is passed to HasNewTool as it stands.
            NewToolNotice.SetActive(UserService.HasNewTool(null));
            NewPlayerSkillNotice.SetActive(UserService.HasNewPlayerSkill());
            
            // Reads back the two sub-notices just set, so the parent upgrade notice is lit
            // whenever either one is.
            NewUpgradeNotice.SetActive(NewToolNotice.gameObject.activeSelf || NewPlayerSkillNotice.gameObject.activeSelf);
        }

        public void RefreshNewCustomizationNotice()
        {
            // The top-level edit notice uses its own query; each per-slot notice below queries one
            // category name.
            NewCustomizationNotice.SetActive(UserService.HasNewCustomization(string.Empty));
            
            NewBackgroundNotice.SetActive(UserService.HasNewCustomization("KitchenBackground"));
            NewTableNotice.SetActive(UserService.HasNewCustomization("KitchenTable"));
            NewDecoration1Notice.SetActive(UserService.HasNewCustomization("KitchenDecoration1"));
            NewDecoration2Notice.SetActive(UserService.HasNewCustomization("KitchenDecoration2"));
            NewDecoration3Notice.SetActive(UserService.HasNewCustomization("KitchenDecoration3"));
            NewDecoration4Notice.SetActive(UserService.HasNewCustomization("KitchenDecoration4"));
            NewWindowNotice.SetActive(UserService.HasNewCustomization("KitchenWindow"));
            NewPetNotice.SetActive(UserService.HasNewCustomization("KitchenPet"));
            
            // The three player categories share one notice, lit if any of head, body or hat has
            // something new.
            NewPlayerCustomizationNotice.SetActive(UserService.HasNewCustomization("PlayerHead") || UserService.HasNewCustomization("PlayerBody") || UserService.HasNewCustomization("PlayerHat"));
        }

        public void OnShowShopRefreshedChanged()
        {
            ShopRefreshedBubble.SetActive(_userData.ShowShopRefreshed);
        }

        public void OnCurrentNpcUpdated()
        {
            // The button is hidden when no NPC is present. Otherwise the icon name is built from
            // the NPC id, so id 7 loads "icon_task_npc_7", and SetNativeSize resizes the image to
            // that sprite.
            NpcButton.gameObject.SetActive(_userData.CurrentNpc != null);
            if (_userData.CurrentNpc != null)
            {
                NpcIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_task_npc_" + _userData.CurrentNpc.NpcId);
                NpcIcon.SetNativeSize();
            }
        }

        public void OnStarterPackActionTypeChanged()
        {
            // The button shows only while the pack is "Active" and has a store product; the icon
            // comes from that product's Icon sprite name.
            StarterPackButton.gameObject.SetActive(_userStarterPack.ActionType == "Active" && _userStarterPack.StoreProduct != null);

            if (_userStarterPack.ActionType == "Active" && _userStarterPack.StoreProduct != null)
            {
                StarterPackIcon.sprite = ViewManager.UIAtlas.GetSprite(_userStarterPack.StoreProduct.Icon);
                StarterPackIcon.SetNativeSize();
            }
        }

        public void OnStarterPackActionRemainTimeChanged()
        {
            // The countdown text is only rewritten while the pack is Active; in other states it
            // keeps its last value.
            if (_userStarterPack.ActionType == "Active")
            {
                StarterPackRemainTimeText.text = Converters.UnitTimerText(_userStarterPack.ActionRemainTime, true);
            }
        }

        public void OnServerEventIdChanged()
        {
            // An id of 0 means no server event, so the label shows the localized offline text in
            // white rich-text color.
            if (_userData.ServerEventId == 0)
            {
                EventRemainTimeText.text = "<color=#ffffff>" + UserService.GetUIText("OfflineText") + "</color>";
            }
            else
            {
                OnEventRemainTimeChanged();
            }
        }

        public void OnEventRemainTimeChanged()
        {
            // A negative remaining time falls back to the same offline label; zero or more is
            // shown as a timer.
            if (_userData.EventRemainTime >= 0)
            {
                EventRemainTimeText.text = Converters.UnitTimerText(_userData.EventRemainTime, true);
            }
            else
            {
                EventRemainTimeText.text = "<color=#ffffff>" + UserService.GetUIText("OfflineText") + "</color>";
            }
        }

        public void UpdateEventPackButton()
        {
            EventPackButton.gameObject.SetActive(UserService.CanShowEventPack());
        }

        public void OnEventPackRemainTimeChanged()
        {
            EventPackRemainTimeText.text = Converters.UnitTimerText(_userData.EventPackRemainTime, true);
            // When the countdown reaches exactly 0, the button's visibility is re-evaluated
            // through CanShowEventPack, which lets it hide on expiry.
            if (_userData.EventPackRemainTime == 0)
            {
                UpdateEventPackButton();
            }
        }

        public void OnHasCompletedEventQuestChanged()
        {
            EventQuestCompletedNotice.SetActive(_userData.HasCompletedEventQuest);
        }

        /// <summary>
        /// Holds the last value passed to ToggleMenu; UpdateMenuTopContainer compares it with
        /// "Kitchen".
        /// </summary>
        public string CurrentMenuType { get; set; }

        /// <summary>
        /// Only "Kitchen", "Edit" and "Upgrade" have a container of their own. "Cook" and "None"
        /// hide all three. updateBG controls only whether the music changes, and only for Cook,
        /// Kitchen and Edit.
        /// </summary>
        public void ToggleMenu(string menuType, bool updateBG = true)
        {
            CurrentMenuType = menuType;
            
            KitchenMenuContainer.SetActive(menuType == "Kitchen");
            EditMenuContainer.SetActive(menuType == "Edit");
            UpgradeMenuContainer.SetActive(menuType == "Upgrade");

            switch (menuType)
            {
                case "Cook":
                    if (updateBG)
                    {
                        SoundManager.PlayMusic("BG_ui");
                    }
                    // Cook and Upgrade show the purple animated background, Kitchen hides it, and
                    // Edit leaves it as it was.
                    ViewManager.ShowAnimatedBackground("Purple");
                    break;
                case "Upgrade":
                    ViewManager.ShowAnimatedBackground("Purple");
                    break;
                case "Kitchen":
                    if (updateBG)
                    {
                        SoundManager.PlayMusic("BG_kitchen");
                    }

                    ViewManager.HideAnimatedBackground();
                    break;
                case "Edit":
                    if (updateBG)
                    {
                        SoundManager.PlayMusic("BG_ui");
                    }
                    
                    break;
            }

            // Recomputes the top bars, because they depend on the CurrentMenuType that was just
            // set.
            UpdateMenuTopContainer();
            
            // "None" leaves the map's edit mode untouched; every other value sets edit mode on
            // exactly when the type is "Edit".
            if (menuType != "None")
            {
                ViewManager.MapView.OnEditModeUpdated(menuType == "Edit");
            }
        }

        public void OnChefChallengeButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // A running arrow tutorial for this button is finished by the click.
            if (UserService.IsTutorialStarted("ChallengeButtonArrow"))
            {
                UserService.CheckFinishTutorial("ChallengeButtonArrow");
            }

            // Before the max level, the first click shows an intro bubble for the next level and
            // its NPC; later clicks open the challenge panel behind a fast blackout. At the max
            // level the max-level panel opens.
            if (_userData.NextDinerLevel != null)
            {
                if (!_userData.ChefChallengeBubbleShown)
                {
                    var bubbleText = UserService.GetOtherText("ChefChallengeIntroBubble", _userData.NextDinerLevel.Level);

                    ViewManager.ChefChallengeBubbleView.Show();
                    ViewManager.ChefChallengeBubbleView.Init(bubbleText, _userData.NextDinerLevel.ChefChallengeBubbleNpcId);
                }
                else
                {
                    ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
                    {
                        ViewManager.ChefChallengePanelView.Show();
                        ViewManager.ChefChallengePanelView.Init();
                    });
                }
            }
            else
            {
                ViewManager.DinerLevelMaxPanelView.Show();
                ViewManager.DinerLevelMaxPanelView.Init();
            }
        }

        public void OnShopButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            if (UserService.IsTutorialStarted("ShopButtonArrow"))
            {
                UserService.CheckFinishTutorial("ShopButtonArrow");
            }
            // The first-open stat for the shop is recorded only after the FinishDialog tutorial
            // has finished.
            if (UserService.IsTutorialFinished("FinishDialog"))
            {
                UserService.TrackFirstOpenStats("firstopen_shop");
            }

            ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
            {
                ViewManager.ShopPanelView.Show();
                ViewManager.ShopPanelView.Init();
            });
        }

        public void OnRecipeButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.TrackFirstOpenStats("firstopen_recipe");
            
            ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
            {
                ViewManager.RecipeIndexPanelView.Show();
                ViewManager.RecipeIndexPanelView.Init();
                
                // The menu switches to "Cook" inside the overlay callback, after the recipe index
                // panel is shown, so the purple background and UI music change under cover of the
                // blackout.
                ToggleMenu("Cook");
            });
        }

        public void OnCloseCookMenuButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            
            // Closes whichever recipe panels are open before returning to the kitchen menu.
            if (ViewManager.RecipePanelView.gameObject.activeSelf)
            {
                ViewManager.RecipePanelView.Close();
            }

            if (ViewManager.RecipeIndexPanelView.gameObject.activeSelf)
            {
                ViewManager.RecipeIndexPanelView.Close();
            }

            ToggleMenu("Kitchen");
        }

        public void OnNpcButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // The random roll is compared with a configured chance. With a chance of 0.3, a roll
            // of 0.25 passes and starts a quiz if CanStartFoodQuiz allows it; otherwise a random
            // NPC trigger event is tried.
            if (SecureRandom.value <= UserService.GetGeneralConfig("NpcFoodQuizChance") && UserService.CanStartFoodQuiz())
            {
                UserService.TrackStats("foodquiz_start");
                UserService.TrackFirstOpenStats("firstopen_foodquiz");

                ViewManager.FoodQuizPanelView.Show();
                ViewManager.FoodQuizPanelView.Init(_userData.CurrentNpcId);
                
                return;
            }
            
            QUARENEX.Business.TriggerEvent triggerEvent = UserService.GetRandomTriggerEvent("Npc", _userData.CurrentNpcId);
            if (triggerEvent != null)
            {
                // Each trigger event must have an "Intro" scene; First throws if none exists. The
                // scene's MapType is passed to the scene-switch overlay.
                var introScene = UserService.GetTriggerEventSceneList(triggerEvent.TriggerEventId).First(x => x.SceneType == "Intro");
                    
                ViewManager.GameOverlayView.ShowSwitchSceneOverlay(() =>
                {
                    ViewManager.TriggerEventPanelView.Show();
                    ViewManager.TriggerEventPanelView.Init(triggerEvent);
                }, introScene.MapType);
            }
            else
            {
                // When the quiz is skipped and no trigger event exists, the click only logs a
                // warning.
                Debug.LogWarning("no event found after failed mc chance at diner level " + _userData.DinerLevel);
            }
        }

        public void OnUpgradeButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // The upgrade menu always opens on the tool tab.
            ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
            {
                ShowToolPanel();
            });
        }

        /// <summary>
        /// Activates the player skill tab. Like ShowToolPanel and ShowBoosterPanel, it closes the
        /// other two upgrade panels, shows its own, disables its own button with the active sprite,
        /// and re-enables the other two with the inactive sprite.
        /// </summary>
        public void OnPlayerSkillButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            
            if (ViewManager.ToolPanelView.gameObject.activeSelf)
            {
                ViewManager.ToolPanelView.Close();
            }

            if (ViewManager.BoosterPanelView.gameObject.activeSelf)
            {
                ViewManager.BoosterPanelView.Close();
            }

            ToggleMenu("Upgrade");
            
            UserService.TrackFirstOpenStats("firstopen_playerskill");
            ViewManager.PlayerSkillPanelView.Show();
            ViewManager.PlayerSkillPanelView.Init();
            
            PlayerSkillButton.enabled = false;
            ToolButton.enabled = true;
            BoosterButton.enabled = true;
            PlayerSkillBg.sprite = ViewManager.UIAtlas.GetSprite("menu_button_active");
            ToolBg.sprite = ViewManager.UIAtlas.GetSprite("menu_button_inactive");
            BoosterBg.sprite = ViewManager.UIAtlas.GetSprite("menu_button_inactive");
        }

        public void OnToolButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            
            ShowToolPanel();
        }

        /// <summary>
        /// Shared by the upgrade button (after a blackout) and the tool tab button. The tool panel
        /// always opens on the "Pan" tool spot.
        /// </summary>
        public void ShowToolPanel()
        {
            if (ViewManager.PlayerSkillPanelView.gameObject.activeSelf)
            {
                ViewManager.PlayerSkillPanelView.Close();
            }

            if (ViewManager.BoosterPanelView.gameObject.activeSelf)
            {
                ViewManager.BoosterPanelView.Close();
            }

            ToggleMenu("Upgrade");

            // Advances the tutorial chain: the upgrade-button arrow finishes and the tool-type
            // arrow starts.
            if (UserService.IsTutorialStarted("ToolUpgradeButtonArrow"))
            {
                UserService.CheckFinishTutorial("ToolUpgradeButtonArrow");
                UserService.CheckStartTutorial("ToolTypeButtonArrow");
            }

            UserService.TrackFirstOpenStats("firstopen_tool");
            ViewManager.ToolPanelView.Show();
            ViewManager.ToolPanelView.Init(UserService.GetUserToolSpot("Pan"));
            
            PlayerSkillButton.enabled = true;
            ToolButton.enabled = false;
            BoosterButton.enabled = true;
            PlayerSkillBg.sprite = ViewManager.UIAtlas.GetSprite("menu_button_inactive");
            ToolBg.sprite = ViewManager.UIAtlas.GetSprite("menu_button_active");
            BoosterBg.sprite = ViewManager.UIAtlas.GetSprite("menu_button_inactive");
        }

        public void OnBoosterButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            
            ShowBoosterPanel();
        }

        /// <summary>
        /// Booster tab, following the same three-tab pattern as the player skill and tool tabs.
        /// </summary>
        public void ShowBoosterPanel()
        {
            if (ViewManager.PlayerSkillPanelView.gameObject.activeSelf)
            {
                ViewManager.PlayerSkillPanelView.Close();
            }

            if (ViewManager.ToolPanelView.gameObject.activeSelf)
            {
                ViewManager.ToolPanelView.Close();
            }
            
            ToggleMenu("Upgrade");

            UserService.TrackFirstOpenStats("firstopen_booster");
            ViewManager.BoosterPanelView.Show();
            ViewManager.BoosterPanelView.Init();
            
            PlayerSkillButton.enabled = true;
            ToolButton.enabled = true;
            BoosterButton.enabled = false;
            PlayerSkillBg.sprite = ViewManager.UIAtlas.GetSprite("menu_button_inactive");
            ToolBg.sprite = ViewManager.UIAtlas.GetSprite("menu_button_inactive");
            BoosterBg.sprite = ViewManager.UIAtlas.GetSprite("menu_button_active");
        }

        /// <summary>
        /// Closes all three upgrade panels that are open, then returns to the kitchen menu.
        /// </summary>
        public void OnCloseUpgradeMenuButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            
            if (ViewManager.ToolPanelView.gameObject.activeSelf)
            {
                ViewManager.ToolPanelView.Close();
            }

            if (ViewManager.PlayerSkillPanelView.gameObject.activeSelf)
            {
                ViewManager.PlayerSkillPanelView.Close();
            }

            if (ViewManager.BoosterPanelView.gameObject.activeSelf)
            {
                ViewManager.BoosterPanelView.Close();
            }

            ToggleMenu("Kitchen");
        }
        
        public void OnEditButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.TrackFirstOpenStats("firstopen_edit");
            ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
            {
                ToggleMenu("Edit");
            });
        }

        public void OnCloseEditMenuButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ToggleMenu("Kitchen");
        }

        public void OnIngredientButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            
            UserService.TrackFirstOpenStats("firstopen_ingredient");
            ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
            {
                // "None" hides every menu container while the ingredient panel is open and leaves
                // the map's edit mode as it was.
                ToggleMenu("None");
                ViewManager.IngredientPanelView.Show();
                ViewManager.IngredientPanelView.Init();
            });
        }

        public void OnCloseAchievementMenuButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            
            if (ViewManager.AchievementPanelView.gameObject.activeSelf)
            {
                ViewManager.AchievementPanelView.Close();
            }

            ToggleMenu("Kitchen");
        }

        public void OnStoreProductButtonClick()
        {
            // These guards return before the click sound plays, so a blocked click gives no
            // feedback. The store is blocked while a trigger event, the gacha panel or the store
            // itself is open, or before the FinishDialog tutorial has finished.
            if (ViewManager.TriggerEventPanelView.gameObject.activeSelf)
            {
                return;
            }
            if (ViewManager.GachaRecipePanelView.gameObject.activeSelf)
            {
                return;
            }
            if (ViewManager.StoreProductPanelView.gameObject.activeSelf)
            {
                return;
            }
            if (!UserService.IsTutorialFinished("FinishDialog"))
            {
                return;
            }
            
            SoundManager.PlayButtonGeneral();
            UserService.TrackFirstOpenStats("firstopen_store");
            ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
            {
                ViewManager.StoreProductPanelView.Show();
                ViewManager.StoreProductPanelView.Init("Store");
            });
        }

        public void OnAchievementButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            
            UserService.TrackFirstOpenStats("firstopen_achievement");
            ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
            {
                ToggleMenu("None");
                ViewManager.AchievementPanelView.Show();
                ViewManager.AchievementPanelView.Init();
            });
        }

        public void OnOptionButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            
            UserService.TrackFirstOpenStats("firstopen_option");
            ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
            {
                ViewManager.OptionPanelView.Show();
                ViewManager.OptionPanelView.Init();
            });
        }

        public void OnStarterPackButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Reads StoreProduct without a null check; the button is only visible while that
            // product exists.
            UserService.TrackStats("starterpack_open_{0}", _userData.DinerLevel.ToString(), _userStarterPack.StoreProduct.StoreProductId.ToString());

            ViewManager.StarterPackPanelView.Show();
            ViewManager.StarterPackPanelView.Init();
        }

        public void OnEventPackButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            ViewManager.EventPackPanelView.Show();
            // The event pack panel is initialized with the starter pack's config id.
            ViewManager.EventPackPanelView.Init(_userStarterPack.StarterPackConfigId);
        }

        public void OnFacebookConnectButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            ViewManager.FBConnectPanelView.Show();
            ViewManager.FBConnectPanelView.Init();
        }

        public void OnEventButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // With a known event that still has time left, cached data is used, unless UserService
            // lacks the event info; in that case an alert offers the app link. Otherwise the event
            // is fetched from the server.
            if (_userData.ServerEventId > 0 && _userData.EventRemainTime > 0)
            {
                if (!UserService.HasServerEventInfo())
                {
                    ViewManager.AlertPanelView.Show();
                    ViewManager.AlertPanelView.Init(UserService.GetUIText("SaveVersionNotMatchText"), ViewManager.OpenAppLink);
                    return;
                }

                ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
                {
                    ViewManager.EventPanelView.Show();
                    ViewManager.EventPanelView.Init();
                });
            }
            else
            {
                ViewManager.ShowLoadingText(true);
                StartCoroutine(GetEventData());
            }
        }

        /// <summary>
        /// Yields to the end of the frame before requesting, so the loading text shown by the
        /// caller gets a frame to render.
        /// </summary>
        public IEnumerator GetEventData()
        {
            yield return new WaitForEndOfFrame();
            
            ServerEventService.GetActiveEventInfo((eventInfoList) =>
            {
                // The loading text is hidden before any branch runs, so each outcome clears it.
                ViewManager.ShowLoadingText(false);
                
                // A null list means the request failed and shows the offline alert; a missing
                // active event shows the no-event alert.
                if (eventInfoList == null)
                {
                    ViewManager.AlertPanelView.Show();
                    ViewManager.AlertPanelView.Init(UserService.GetUIText("EventOfflineText"));
                }
                else
                {
                    var eventInfo = ServerEventService.ActiveEventInfo;

                    if (eventInfo == null)
                    {
                        ViewManager.AlertPanelView.Show();
                        ViewManager.AlertPanelView.Init(UserService.GetUIText("EventNoneText"));
                    }
                    else if (!ServerEventService.CanPlayEvent())
                    {
                        ViewManager.AlertPanelView.Show();
                        ViewManager.AlertPanelView.Init(string.Format(UserService.GetUIText("WhatsNewPanelEventText"), GetDateString(ServerEventService.ActiveEventInfo.StartBuyTime), GetDateString(ServerEventService.ActiveEventInfo.EndTime)));
                    }
                    else
                    {
                        // The fetched event is pushed into UserService before the event panel
                        // opens.
                        UserService.OnServerEventUpdated(eventInfo);

                        ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
                        {
                            ViewManager.EventPanelView.Show();
                            ViewManager.EventPanelView.Init();
                        });
                    }
                }
            }, true);
        }
        
        /// <summary>
        /// Treats the value as seconds since the Unix epoch in UTC, converts it to local time, and
        /// formats it as day/month without leading zeros.
        /// </summary>
        private string GetDateString(long value)
        {
            DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            DateTime end = dateTime.AddSeconds( value ).ToLocalTime();
            return end.ToString("d/M");
        }

        public void OnPassIAPPanelButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            ViewManager.PassIAPPanelView.Show();
            
            ViewManager.PassIAPPanelView.Init();
        }

        public void InitIAPService()
        {
            // Reuses a registered IAPService, or creates one and registers it as a singleton so
            // later lookups share it.
            IAPService iapService;
            SC.TryResolve(out iapService);

            if (iapService == null)
            {
                iapService = new IAPService();
                SC.RegisterSingleton(iapService);
            }
            
            iapService.Init(UserService);

            if (iapService != null)
            {
                // On success the SKU is mapped back to a store product. Starter packs go through
                // PurchaseUserStarterPack; any other type increments the purchase count and grants
                // its reward group.
                iapService.AddPurchaseSuccessAction((productId, transactionId, receipt) =>
                {
                    var storeProduct = UserService.GetStoreProductBySku(productId);

                    switch (storeProduct.StoreType)
                    {
                        case "StarterPack":
                            UserService.PurchaseUserStarterPack(storeProduct);
                            UserService.TrackStats("starterpack_purchasesuccess_{0}", UserService.UserData.DinerLevel.ToString(), storeProduct.StoreProductId.ToString());
                            // The success popup appears only after FinishDialog has finished and
                            // while no tutorial is active; the purchase is granted either way.
                            if (UserService.IsTutorialFinished("FinishDialog") && !UserService.HasTutorialActivated())
                            {
                                ViewManager.AlertPanelView.Show();
                                ViewManager.AlertPanelView.Init(UserService.GetUIText("BundlePurchaseSuccessText"));
                                SoundManager.Play("SFX_reward");                                
                            }
                            break;
                        default:
                            UserService.UpdatePurchaseCount(storeProduct.StoreProductId);
                            UserService.EarnRewardGroup(storeProduct.RewardGroup);
                            if (UserService.IsTutorialFinished("FinishDialog") && !UserService.HasTutorialActivated())
                            {
                                ViewManager.EarnPanelView.Show();
                                ViewManager.EarnPanelView.Init(storeProduct);                                
                            }
                            break;
                    }

                    // Both commits run after the grant, for both product types, so the reward is
                    // saved before the panels close and IsPurchasing is cleared.
                    UserService.CommitUnitOfWork();
                    UserService.CommitDatabase();

                    ViewManager.StoreProductPanelView.IsPurchasing = false;
                    ViewManager.StarterPackPanelView.Close();
                    ViewManager.NotEnoughGemPanelView.Close();
                });

                iapService.AddPurchaseSuccessDetailAction((product) =>
                {
                    // Revenue reporting is skipped when the SKU matches no store product. Each
                    // attribution service is skipped independently when it cannot be resolved.
                    var storeProduct = UserService.GetStoreProductBySku(product.definition.id);

                    if (AppsFlyerService != null && storeProduct != null)
                    {
                        Debug.Log("purchase success detail - appsflyer validate iap");
                        // Revenue is the product's PurchaseCost as a string, with currency fixed
                        // to "USD" and quantity "1".
                        AppsFlyerService.ValidateIap(new AppsFlyerService.TrackIapEventParams()
                        {
                            Product = product,
                            Currency = "USD",
                            Quantity = "1",
                            Revenue = storeProduct.PurchaseCost.ToString(),
                            Sku = storeProduct.Sku,
                        });
                    }

                    if (TenjinService != null && storeProduct != null)
                    {
                        Debug.Log("purchase success detail - tenjin process purchase");
                        TenjinService.OnProcessPurchase(product, storeProduct.PurchaseCost);
                    }
                });

                iapService.AddPurchaseFailAction((productId, reason) =>
                {
                    Debug.Log("purchase fail reason: " + reason);

                    // Only starter-pack failures get a fail stat. Every failure shows the alert
                    // and clears IsPurchasing, so the store accepts a new purchase.
                    var storeProduct = UserService.GetStoreProductBySku(productId);
                    if (storeProduct != null && storeProduct.StoreType == "StarterPack")
                    {
                        UserService.TrackStats("starterpack_purchasefail_{0}", UserService.UserData.DinerLevel.ToString(), storeProduct.StoreProductId.ToString());
                    }

                    ViewManager.AlertPanelView.Show();
                    ViewManager.AlertPanelView.Init(UserService.GetUIText("PurchaseFailText"));
                    ViewManager.StoreProductPanelView.IsPurchasing = false;
                });
            }
        } 

        public void UpdateTutorialBlock()
        {
            // Each unfinished tutorial subscribes to its own ActionType and passes itself as the
            // state object, so the one shared handler can tell the tutorials apart. Tutorials that
            // are already finished get no subscription and no initial call.
            PreShopDialog = UserService.GetUserTutorial("PreShopDialog");
            if (PreShopDialog.ActionType != "Finished")
            {
                AddDisposable(PreShopDialog.Subscribe(() => PreShopDialog.ActionType, OnTutorialActionTypeChanged, PreShopDialog));
                OnTutorialActionTypeChanged(PreShopDialog);
            }

            ShopKeeperDialog = UserService.GetUserTutorial("ShopKeeperDialog");
            if (ShopKeeperDialog.ActionType != "Finished")
            {
                AddDisposable(ShopKeeperDialog.Subscribe(() => ShopKeeperDialog.ActionType, OnTutorialActionTypeChanged, ShopKeeperDialog));
                OnTutorialActionTypeChanged(ShopKeeperDialog);
            }

            FinishShopDialog = UserService.GetUserTutorial("FinishShopDialog");
            if (FinishShopDialog.ActionType != "Finished")
            {
                AddDisposable(FinishShopDialog.Subscribe(() => FinishShopDialog.ActionType, OnTutorialActionTypeChanged, FinishShopDialog));
                OnTutorialActionTypeChanged(FinishShopDialog);
            }

            FinishDialog = UserService.GetUserTutorial("FinishDialog");
            if (FinishDialog.ActionType != "Finished")
            {
                AddDisposable(FinishDialog.Subscribe(() => FinishDialog.ActionType, OnTutorialActionTypeChanged, FinishDialog));
                OnTutorialActionTypeChanged(FinishDialog);
            }
        }

        private void OnTutorialActionTypeChanged(object temp)
        {
            // The state object is cast back to the tutorial whose ActionType changed; the switch
            // reacts by its TutorialName.
            var tutorial = temp as UserTutorial;
            switch (tutorial.TutorialName)
            {
                case "PreShopDialog":
                    if (tutorial.ActionType != "Finished")
                    {
                        // The bottom kitchen menu stays hidden until the pre-shop dialog finishes.
                        KitchenMenuBottomContainer.SetActive(false);
                    }
                    else
                    {
                        KitchenMenuBottomContainer.SetActive(true);
                    }
                    break;
                case "ShopKeeperDialog":
                    // Currency stays hidden only while the shopkeeper dialog is in state "None".
                    CurrencyContainer.SetActive(tutorial.ActionType != "None");
                    break;
                case "FinishShopDialog":
                    UpdateMenuTopContainer();
                    
                    // The cookbook and upgrade buttons appear once the finish-shop dialog has
                    // finished.
                    MainCookbookButton.gameObject.SetActive(tutorial.ActionType == "Finished");
                    MainUpgradeButton.gameObject.SetActive(tutorial.ActionType == "Finished");
                    break;
                case "FinishDialog":

                    // The event button, and the pass button if the config allows it, unlock when
                    // the final tutorial dialog finishes.
                    EventButton.gameObject.SetActive(tutorial.ActionType == "Finished");
                    PassIAPPanelButton.gameObject.SetActive(tutorial.ActionType == "Finished" && ProjectApplicationDetails.CurrentDetails.EnablePassIAPPanel);
                    break;
            }
        }

        public void UpdateMenuTopContainer()
        {
            // The top bar needs both the finished finish-shop dialog and the kitchen menu; the
            // kitchen top container simply mirrors it.
            MainMenuTopContainer.SetActive(FinishShopDialog.ActionType == "Finished" && CurrentMenuType == "Kitchen");
            KitchenMenuTopContainer.SetActive(MainMenuTopContainer.activeSelf);
        }

        public override void RefreshLanguage()
        {
            // Fills the localized level template with the configured event unlock level, then
            // re-renders the event label in the new language.
            EventUnlockDinerLevelText.text = string.Format(UserService.GetUIText("LevelText2"), (int)UserService.GetGeneralConfig("EventUnlockDinerLevel"));
            OnServerEventIdChanged();

            foreach (CookSpotPopoverView popover in _cookSpotPopoverList)
            {
                popover.RefreshLanguage();
            }
            
            base.RefreshLanguage();
        }
    }
}
