/*
 * Drives the options menu panel and, when cheats are enabled, a grid of debug cheat buttons. Init
 * is called on each opening: it clears earlier subscriptions, resets the two-tap reset counter,
 * shows the animated background and subscribes the mail and Facebook badges to user-data flags.
 * Most navigation handlers play a sound, record a first-open stat and open another panel, some
 * inside a black-out overlay callback that also closes this one. Cheat handlers mostly change
 * UserService data directly and save it through the DAO classes. Close hides the background that
 * Init showed, so the two are paired.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using QUARENEX.Models;
using QUARENEX.Business;
using QUARENEX.Services;
using DG.Tweening;

namespace QUARENEX.Views
{
    public class OptionPanelView : BasePanelView
    {
        /// <summary>
        /// Filled on first use by the SocialService property below.
        /// </summary>
        SocialService _SocialService;
        protected SocialService SocialService
        {
            // Lazy lookup: the service is resolved only while the field is still null, then the
            // cached instance is returned on every later read.
            get {
                if (_SocialService == null)
                {
                    Melsatra.SC.TryResolve(out _SocialService);
                }
                return _SocialService;
            }
        }

        /// <summary>
        /// Filled on first use by the FacebookService property below; in this panel only the
        /// reset-invite cheat reads it.
        /// </summary>
        QUARENEXFacebookService _FacebookService;
        protected QUARENEXFacebookService FacebookService
        {
            get {
                if (_FacebookService == null)
                {
                    Melsatra.SC.TryResolve(out _FacebookService);
                }
                return _FacebookService;
            }
        }

        /// <summary>
        /// Cheat widgets. CheatGrid is shown or hidden from the EnableCheat flag in Init, and each
        /// Text shows the current state of one cheat toggle.
        /// </summary>
        [Header("Cheat")]
        public GameObject CheatGrid;
        public Text CurrentLevelText;
        public Text CheatIAPText;
        public Text CheatForceShinyText;
        public Text CheatShowHintText;
        public Text CheatSkipVideoText;
        public Text CheatEventSeatCooldownText;
        public Text ToggleTriggerEventIdText;
        public Text ResetText;
        /// <summary>
        /// Badge shown while the user has a refund or server mail; set by UpdateMailNotice.
        /// </summary>
        public GameObject MailNotice;
        public GameObject FBRewardNotice;
        public Button GooglePlayButton;

        /// <summary>
        /// Taps on the reset button since the last Init. 0 means the next tap only arms the reset;
        /// any other value makes the next tap reset the game.
        /// </summary>
        int _resetCount;
        /// <summary>
        /// Must run before the panel is used. ClearDisposables comes first so subscriptions from an
        /// earlier Init are dropped before new ones are added and do not pile up.
        /// </summary>
        public void Init()
        {
            ClearDisposables();

            // Close hides this background again, so every Init should be matched by a Close.
            ViewManager.ShowAnimatedBackground("Blue", 2);

            // Disarms the two-tap reset each time the panel is opened.
            _resetCount = 0;
            ResetText.text = "Reset Game!";

            InvokeCommitDatabase();

            CheatGrid.SetActive(ProjectApplicationDetails.CurrentDetails.EnableCheat);

            // Syncs the cheat labels with the toggle states held in UserService.
            RefreshCurrentDinerLevelText();
            RefreshCheatIAPText();
            RefreshCheatForceShinyText();
            RefreshCheatShowHintText();
            RefreshCheatEventSeatCooldownText();

            // HasUserRefund and HasServerMail both drive the one mail badge, so both subscriptions
            // call UpdateMailNotice. The direct calls set the badge from the current values
            // without waiting for a change.
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserService.UserData, () => UserService.UserData.HasUserRefund, UpdateMailNotice));
            UpdateMailNotice();
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserService.UserData, () => UserService.UserData.HasServerMail, UpdateMailNotice));
            UpdateMailNotice();

            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserService.UserData, () => UserService.UserData.HasFBReward, UpdateFBRewardNotice));
            UpdateFBRewardNotice();

            // this is fix layout problem cause option button won't be at correct position
            var rectTransform = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 0);

            UpdateGooglePlayButton();

            RefreshLanguage();
        }

        /// <summary>
        /// Hides the Play Games sign-in button once SocialService reports Inited. It is also passed
        /// to SocialService.Init as a callback in OnGooglePlayButtonClick.
        /// </summary>
        public void UpdateGooglePlayButton(bool inited = false)
        {
            GooglePlayButton.gameObject.SetActive(!SocialService.Inited);
        }

        public void UpdateMailNotice()
        {
            // Either flag alone is enough to show the badge.
            MailNotice.SetActive(UserService.UserData.HasUserRefund || UserService.UserData.HasServerMail);
        }

        public void UpdateFBRewardNotice()
        {
            FBRewardNotice.SetActive(UserService.UserData.HasFBReward);
        }

        public void OnStoreProductButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            UserService.TrackFirstOpenStats("firstopen_option_store");

            // Closing this panel and opening the store both happen inside the overlay callback, so
            // the switch takes place behind the black-out and not at the moment of the click.
            ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
            {
                Close();

                ViewManager.StoreProductPanelView.Init("Store");
                ViewManager.StoreProductPanelView.Show();
            });
        }

        public void OnCookbookButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            UserService.TrackFirstOpenStats("firstopen_option_recipe");

            ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
            {
                Close();

                ViewManager.RecipeIndexPanelView.Show();
                ViewManager.RecipeIndexPanelView.Init();

                // Puts the HUD menu in the cooking state to match the recipe index being shown.
                ViewManager.HUDView.ToggleMenu("Cook");
            });
        }

        public void OnProfileButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            UserService.TrackFirstOpenStats("firstopen_option_profile");

            // Opens the profile on top of this panel without closing it; the mailbox, settings and
            // what's-new handlers below work the same way.
            ViewManager.ProfilePanelView.Show();
            ViewManager.ProfilePanelView.Init();
        }

        public void OnIngredientButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            UserService.TrackFirstOpenStats("firstopen_option_ingredient");

            ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
            {
                Close();

                ViewManager.HUDView.ToggleMenu("None");

                ViewManager.IngredientPanelView.Show();
                ViewManager.IngredientPanelView.Init();
            });
        }

        public void OnToolButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            UserService.TrackFirstOpenStats("firstopen_option_tool");

            ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
            {
                Close();

                // After this panel closes, the HUD opens the tool panel itself.
                ViewManager.HUDView.ShowToolPanel();
            });
        }

        public void OnServeMailButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            UserService.TrackFirstOpenStats("firstopen_option_mailbox");

            ViewManager.ServerMailPanelView.Show();
            ViewManager.ServerMailPanelView.Init();
        }

        public void OnSettingButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            UserService.TrackFirstOpenStats("firstopen_option_setting");

            ViewManager.SettingPanelView.Show();
            ViewManager.SettingPanelView.Init();
        }

        public void OnWhatsNewButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            UserService.TrackFirstOpenStats("firstopen_option_whatsnew");

            ViewManager.WhatsNewPanelView.Show();
            ViewManager.WhatsNewPanelView.Init();
        }

        public void OnFBInviteButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // Opens the invite reward panel; unlike the other menu buttons, this one records no
            // first-open stat.
            ViewManager.FBInviteRewardPanelView.Show();
            ViewManager.FBInviteRewardPanelView.Init();
        }

        public void OnInstagramButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            Application.OpenURL("https://www.instagram.example/samplediner/");
        }

        public void OnLeaderboardButtonClick()
        {
            SoundManager.PlayButtonGeneral();
        }

        public void OnGooglePlayButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // If the user has not authenticated yet, sign-in runs first and SocialService.Init
            // runs in its callback on both success and failure. If the user is already signed in,
            // Init runs at once. Either way UpdateGooglePlayButton is the completion callback.
            if(!GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated) // if logged in both noa and play service, will go directly to init; if not, we need to login again
            {
                GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((success) => {
                    if (success) {
                        Debug.Log("sign in play services");
                    } else {
                        Debug.Log("not sign in play services");
                    }

                    SocialService.Init(UpdateGooglePlayButton);
                }, true);
            }
            else
            {
                Debug.Log("We're already signed in play services");

                SocialService.Init(UpdateGooglePlayButton);
            }
        }

        #region cheat button event
        /// <summary>
        /// Each earn cheat marks the user as having used cheats, then adds a fixed amount of its
        /// currency.
        /// </summary>
        public void OnEarnCoinButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            UserService.UpdateUsedCheat();

            UserService.EarnCoin(50000);
        }
        public void OnEarnGemButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.UpdateUsedCheat();

            UserService.EarnGem(10000);
        }
        public void OnEarnCashButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.UpdateUsedCheat();

            UserService.EarnCash(10000);
        }
        public void OnEarnMagicPowderButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.UpdateUsedCheat();

            UserService.EarnMagicPowder(5);
        }
        /// <summary>
        /// Does nothing, and does not mark cheat use, unless a server event is running and a next
        /// reward exists. It adds 100 points, and if the new total reaches the next reward's
        /// requirement it opens the event panel and then the reward panel. Example: 950 points and
        /// a requirement of 1000 gives 1050, so both panels open.
        /// </summary>
        public void OnEarnEventPointButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            if(!UserService.HasServerEvent())
            {
                return;
            }

            if(UserService.UserData.NextEventReward == null)
            {
                return;
            }

            UserService.UpdateUsedCheat();

            UserService.EarnEventPoint(100);

            if(UserService.UserData.UserEventPoint >= UserService.UserData.NextEventReward.RequireEventPoint)
            {
                ViewManager.EventPanelView.Show();
                ViewManager.EventPanelView.Init();

                // The reward set returned here is what the reward panel displays.
                var eventRewardSet = UserService.CheckCollectEventReward();

                ViewManager.EventRewardPanelView.Show();
                ViewManager.EventRewardPanelView.Init(eventRewardSet);
            }
        }
        public void OnCompleteEventQuestButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            if(!UserService.HasServerEvent())
            {
                return;
            }

            UserService.UpdateUsedCheat();

            // Finds the first unlocked recipe tied to the current server event, either through its
            // own EventId or through an entry in EventRecipePoolList. First throws if no such
            // recipe exists.
            var userRecipe = UserService.UserRecipeDict.Values.First((x) => x.IsUnlocked && ((x.Recipe.EventId == UserService.UserData.ServerEventId) || (UserService.EventRecipePoolList.Any((y) => y.RecipeId == x.RecipeId && y.EventId == UserService.UserData.ServerEventId))));

            // Assigns that one recipe to every uncompleted challenge slot that has an
            // EventChallengeRecipe.
            foreach(var userEventChallengeRecipe in UserService.UserEventChallengeRecipeList.Where((x) => x.EventChallengeRecipe != null && !x.Completed))
            {
                UserService.AssignEventChallengeRecipe(userEventChallengeRecipe, userRecipe, false);
            }

            UserService.UpdateHasCompletedEventQuest();

            // Rebuilds the event panel only if it is already on screen.
            if(ViewManager.EventPanelView.gameObject.activeSelf)
            {
                ViewManager.EventPanelView.Init();
            }            
        }
        public void OnResetCurrencyButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.UpdateUsedCheat();

            // Sets all four currencies to zero and saves once.
            UserService.UserData.UserCoin = 0;
            UserService.UserData.UserGem = 0;
            UserService.UserData.UserCash = 0;
            UserService.UserData.UserMagicPowder = 0;

            UserDataDao.Save(UserService.UserData);
        }
        public void OnToggleTriggerEventIdButtonClick()
        {
            UserService.UpdateUsedCheat();

            // Switches which trigger event ID OnTriggerEventButtonClick will fire; the label shows
            // the ID.
            UserService.ToggleCheatTriggerEventId();

            RefreshToggleTriggerEventIdText();
        }
        public void RefreshToggleTriggerEventIdText()
        {
            ToggleTriggerEventIdText.text = "Toggle Trigger Event Current: " + UserService.CheatTriggerEventId;
        }

        public void OnTriggerEventButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.UpdateUsedCheat();

            // Fires the trigger event chosen by the toggle cheat, but only when CanTriggerEvent
            // allows it; otherwise it only logs.
            var triggerEvent = UserService.GetTriggerEvent(UserService.CheatTriggerEventId);

            if (UserService.CanTriggerEvent(triggerEvent))
            {
                Close();

                Debug.Log("trigger event " + UserService.CheatTriggerEventId);

                var triggerEventSceneList = UserService.GetTriggerEventSceneList(triggerEvent.TriggerEventId);

                // The scene switch loads the map of the event's "Intro" scene, then shows the
                // trigger event panel. First throws if the scene list has no Intro entry.
                ViewManager.GameOverlayView.ShowSwitchSceneOverlay(() =>
                {
                    ViewManager.TriggerEventPanelView.Show();
                    ViewManager.TriggerEventPanelView.Init(triggerEvent);
                },
                triggerEventSceneList.First((x) => x.SceneType == "Intro").MapType);
            }
            else
            {
                Debug.Log("can not trigger event "+ UserService.CheatTriggerEventId);
            }
        }

        public void OnTriggerFoodQuizButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.UpdateUsedCheat();

            // Forces NPC 1 with no remaining wait and saves before CanStartFoodQuiz is checked, so
            // the check sees the forced NPC.
            UserService.UserData.CurrentNpcId = 1;
            UserService.UserData.CurrentNpc = UserService.GetNpc(UserService.UserData.CurrentNpcId);
            UserService.UserData.NpcAppearRemainTime = 0;
            UserDataDao.Save(UserService.UserData);

            if (UserService.CanStartFoodQuiz())
            {
                Close();

                ViewManager.FoodQuizPanelView.Show();
                ViewManager.FoodQuizPanelView.Init(1);
            }
            else
            {
                Debug.LogWarning("no record found in FoodQuizConfig after missing the chance to trigger npc event/no npc event at current diner level "+ UserService.UserData.DinerLevel);
            }
        }
        /// <summary>
        /// Picks a random NPC; if none is returned, the ID is stored as 0.
        /// </summary>
        public void OnShowNpcButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.UpdateUsedCheat();

            UserService.UserData.CurrentNpc = UserService.GetRandomNpc();
            UserService.UserData.CurrentNpcId = UserService.UserData.CurrentNpc != null ? UserService.UserData.CurrentNpc.NpcId : 0;
            UserService.UserData.NpcAppearRemainTime = 0; // you will see NPC immediately in Diner scene
            UserDataDao.Save(UserService.UserData);
        }
        /// <summary>
        /// Adds one of each ingredient unlocked at or below the current diner level, saving each
        /// one. At level 3, an ingredient unlocked at level 3 gets +1 and one unlocked at level 4
        /// does not.
        /// </summary>
        public void OnAddIngredientButtonClick()
        {
            UserService.UpdateUsedCheat();

            foreach (var userIngredient in UserService.UserIngredientList)
            {
                if(userIngredient.Ingredient.UnlockDinerLevel <= UserService.UserData.DinerLevel) // didn't count related Quest
                {
                    userIngredient.Quantity++;
                    UserIngredientDao.Save(userIngredient);
                }
            }
        }
        
        /// <summary>
        /// Raises the diner level by one without the level-up panel, and does nothing at the top
        /// level, where NextDinerLevel is null. ShowDinerLevelUp is cleared after DinerLevelUp so
        /// no level-up display is left pending. Shop gacha energy is then reset.
        /// </summary>
        public void OnForceNextDinerLevelButtonClick()
        {
            if (UserService.UserData.NextDinerLevel == null)
                return;
            
            UserService.UpdateUsedCheat();

            var userData = UserService.UserData;
            
            UserService.DinerLevelUp();

            userData.ShowDinerLevelUp = false;
            UserDataDao.Save(userData);

            foreach (var userShopGacha in UserService.UserShopGachaList)
            {
                UserService.ResetShopGachaEnergy(userShopGacha);
            }

            // since unlock recipe is done with normal function, add here temporarily
            if (userData.DinerLevel <= 5)
            {
                // Only up to level 5: this unlocks non-event recipes that are now within the
                // level. Recipes at rating 0 are raised to rating 1, with FV set to that rating's
                // RequireFV and the current and next ratings recalculated. Example: going from 4
                // to 5 unlocks a level-5 recipe and sets its rating to 1.
                var recipeList = UserService.UserRecipeDict.Values.Where((x) => (x.Recipe.UnlockDinerLevel <= userData.DinerLevel) && !x.IsUnlocked && x.Recipe.EventId == 0);
                foreach (var userRecipe in recipeList)
                {
                    userRecipe.ShowHint = true;
                    userRecipe.IsUnlocked = true;

                    if (userRecipe.Rating < 1)
                    {
                        userRecipe.Rating++;
                        userRecipe.FV = UserService.GetRecipeRating(userRecipe.Rating).RequireFV;
                        userRecipe.CurrentRecipeRating = UserService.GetRecipeRating(userRecipe.Rating);
                        userRecipe.NextRecipeRating = UserService.GetRecipeRating(userRecipe.Rating + 1);

                        UserRecipeDao.Save(userRecipe);
                    }
                }
            }

            // special case for Dave
            if (userData.DinerLevel == 5)
            {
                // Reaching level 5 also unlocks and assigns customization 1701.
                var userCustomization = UserService.GetUserCustomization(1701); // Dave
                UserService.UnlockUserCustomization(userCustomization);
                UserService.AssignUserCustomization(userCustomization);
            }
            

            RefreshCurrentDinerLevelText();
            ViewManager.HUDView.RefreshNewUpgradeNotice();
            ViewManager.HUDView.RefreshNewCustomizationNotice();
            // Refreshes the level label and the HUD notices so they reflect the new level.
            ViewManager.HUDView.UpdateChefChallengeProgress(); // update max remainship
        }
        public void OnNextDinerLevelButtonClick()
        {
            if (UserService.UserData.NextDinerLevel == null)
                return;
           
            UserService.UpdateUsedCheat();
            // Runs the silent level-up first, then sets ShowDinerLevelUp to true, replacing the
            // false value it wrote, and shows the level-up panel.
            OnForceNextDinerLevelButtonClick();
            
            Close();

            UserService.UserData.ShowDinerLevelUp = true;
            UserDataDao.Save(UserService.UserData);

            ViewManager.DinerLevelUpPanelView.Show();
            ViewManager.DinerLevelUpPanelView.Init();
        }
        public void OnCompleteChefChallengeButtonClick()
        {
            UserService.UpdateUsedCheat();

            foreach (var userChefChallengeRecipe in UserService.UserChefChallengeRecipeList)
            {
                if (userChefChallengeRecipe.ChefChallengeRecipe != null)
                {
                    // Gives each active challenge slot a random recipe unlocked by level: it
                    // orders by a random key, takes the first and marks the slot completed. First
                    // throws if no recipe is within the level.
                    userChefChallengeRecipe.Recipe = UserService.RecipeDict.Values
                        .Where((x) => x.UnlockDinerLevel <= UserService.UserData.DinerLevel) // unlock recipe first
                        .OrderBy((x) => Melsatra.SecureRandom.value)
                        .First();
                    userChefChallengeRecipe.RecipeId = userChefChallengeRecipe.Recipe.RecipeId;
                    userChefChallengeRecipe.Completed = true;

                    UserChefChallengeRecipeDao.Save(userChefChallengeRecipe);
                }
            }

            // Switches to the Kitchen scene and, once there, shows the chef challenge transition
            // overlay.
            ViewManager.GameOverlayView.ShowSwitchSceneOverlay(() =>
            {
                Close();

                ViewManager.ChefChallengeTransitionOverlayView.Show();
                ViewManager.ChefChallengeTransitionOverlayView.Init();
            }, "Kitchen", false);
        }

        public void RefreshCurrentDinerLevelText()
        {
            // For example, at level 7 the label's second line reads "Now: Lv 7".
            CurrentLevelText.text = "Diner Level +1(No Panel)" + "\r\nNow: Lv " + UserService.UserData.DinerLevel;
        }

        /// <summary>
        /// Every recipe within the diner level is unlocked and goes up one rating step per press,
        /// capped at 5. Example: rating 3 becomes 4, FV becomes rating 4's RequireFV, and the next
        /// rating becomes 5. A recipe at rating 5 is left as it is.
        /// </summary>
        public void OnAllRecipeRatingUpButtonClick()
        {
            UserService.UpdateUsedCheat();

            foreach (var userRecipe in UserService.UserRecipeDict.Values.Where((x) => x.Recipe.UnlockDinerLevel <= UserService.UserData.DinerLevel))
            {
                if (!userRecipe.IsUnlocked)
                {
                    userRecipe.ShowHint = true;
                    userRecipe.IsUnlocked = true;
                }

                if (userRecipe.Rating < 5)
                {
                    userRecipe.Rating++;
                    userRecipe.FV = UserService.GetRecipeRating(userRecipe.Rating).RequireFV;
                    userRecipe.CurrentRecipeRating = UserService.GetRecipeRating(userRecipe.Rating);
                    userRecipe.NextRecipeRating = UserService.GetRecipeRating(userRecipe.Rating + 1);

                    UserRecipeDao.Save(userRecipe);
                }
            }

            // Recomputes achievements after the ratings change.
            UserService.InitUserAchievement(); // update achievement before open
        }

        public void OnResetFoodButtonClick()
        {
            UserService.UpdateUsedCheat();

            // Sets every ingredient to zero, whatever its unlock level.
            foreach (var userIngredient in UserService.UserIngredientList)
            {
                userIngredient.Quantity = 0;

                UserIngredientDao.Save(userIngredient);
            }
        }

        public void OnRefreshShopButtonClick()
        {
            UserService.UpdateUsedCheat();

            UserService.RefreshShop();
        }

        public void OnResetFBInviteButtonClick()
        {
            FacebookService.ResetInvite();
        }

        public void OnSkipStarterPackButtonClick()
        {
            UserService.UpdateUsedCheat();

            // Ends the current starter pack. If it is now in cooldown, server event data is
            // reloaded so the cooldown information is loaded.
            UserService.TimeoutUserStarterPack(true);

            if(UserService.UserStarterPack.ActionType == "Cooldown")
            {
                UserService.UpdateServerEvent(); // load starter cooldown info
            }
        }

        public void OnSkipAllStarterPackButtonClick()
        {
            var userStarterPack = UserService.UserStarterPack;
            // Puts the starter pack directly into a purchased cooldown with no time left, then
            // saves it and reloads event data.
            userStarterPack.StarterPackConfigId = 4; // will overwrite: 2 = purchased, 3 = cooldown
            userStarterPack.StoreProduct = null;
            userStarterPack.ActionRemainTime = 0; // use Cooldown type to test
            userStarterPack.ActionType = "Cooldown";
            userStarterPack.Purchased = true;

            UserStarterPackDao.Save(userStarterPack);

            UserService.UpdateServerEvent(); // load starter cooldown info
        }

        public void OnUnlockAllToolButtonClick()
        {
            UserService.UpdateUsedCheat();

            // Unlocks each locked tool within the diner level and clears its new flag, so the HUD
            // notice does not count these tools.
            foreach (var userTool in UserService.UserToolDict.Values)
            {
                if (!userTool.IsUnlocked && userTool.Tool.UnlockDinerLevel <= UserService.UserData.DinerLevel)
                {
                    UserService.UnlockUserTool(userTool);
                    userTool.IsNew = false;

                    UserToolDao.Save(userTool);
                }
            }

            ViewManager.HUDView.RefreshNewUpgradeNotice();
        }

        public void OnUnlockAllCustomizationButtonClick()
        {
            UserService.UpdateUsedCheat();

            foreach (var userCustomization in UserService.UserCustomizationDict.Values)
            {
                // Unlocks each locked customization within the diner level and clears its new flag
                // before saving.
                if (!userCustomization.IsUnlocked && userCustomization.Customization.UnlockDinerLevel <= UserService.UserData.DinerLevel)
                {
                    UserService.UnlockUserCustomization(userCustomization);
                    userCustomization.IsNew = false;

                    UserCustomizationDao.Save(userCustomization);
                }
            }

            ViewManager.HUDView.RefreshNewCustomizationNotice();
        }

        public void OnAddFBInviteCountButtonClick()
        {
            // Counts the invites already past None before adding 5 accepts, then checks rewards
            // against that count plus 5. Example: 2 done invites leads to a check at 7.
            var currentDoneInviteCount = UserService.UserFBInviteRewardDict.Values.Count((x) => x.InviteState != FBInviteState.None);

            UserService.UpdateFBInviteAcceptCount(5);

            UserService.CheckUpdateFBInviteReward(currentDoneInviteCount + 5);
        }

        /// <summary>
        /// Each toggle cheat below flips a flag in UserService and then rewrites its label from the
        /// new value.
        /// </summary>
        public void OnCheatIAPButtonClick()
        {
            UserService.UpdateUsedCheat();

            UserService.ToggleCheatBuyIAP();

            RefreshCheatIAPText();
        }

        public void RefreshCheatIAPText()
        {
            CheatIAPText.text = UserService.CheatBuyIAP ? "Cheat buy IAP: on" : "Cheat buy IAP: off";
        }

        public void OnCheatSkipVideoButtonClick()
        {
            UserService.UpdateUsedCheat();

            UserService.ToggleCheatSkipVideo();

            RefreshCheatSkipVideoText();
        }

        public void RefreshCheatSkipVideoText()
        {
            CheatSkipVideoText.text = UserService.CheatSkipVideo ? "Skip Video: on" : "Skip Video: off";
        }

        public void OnCheatEventSeatCooldownText()
        {
            UserService.UpdateUsedCheat();

            UserService.ToggleCheatEventSeatCooldown();

            RefreshCheatEventSeatCooldownText();
        }

        public void RefreshCheatEventSeatCooldownText()
        {
            CheatEventSeatCooldownText.text = UserService.CheatEventSeatCooldown ? "Event Seat Fast Cooldown: on" : "Event Seat Fast Cooldown: off";
        }

        public void OnCheatForceShinyButtonClick()
        {
            UserService.UpdateUsedCheat();

            UserService.ToggleCheatForceShiny();

            RefreshCheatForceShinyText();
        }

        public void RefreshCheatForceShinyText()
        {
            CheatForceShinyText.text = UserService.CheatForceShiny ? "Force Shiny: on" : "Force Shiny: off";
        }

        public void OnCheatShowHintButtonClick()
        {
            UserService.UpdateUsedCheat();

            UserService.ToggleCheatShowHint();

            RefreshCheatShowHintText();
        }

        public void RefreshCheatShowHintText()
        {
            CheatShowHintText.text = UserService.CheatShowHint ? "Recipe show hint: on" : "Recipe show hint: off";
        }

        /// <summary>
        /// Two-tap reset: the first tap only arms it and changes the label; the second resets the
        /// game through the ProjectRoot object. Init disarms it again.
        /// </summary>
        public void OnResetButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            if (_resetCount == 0)
            {
                _resetCount++;
                ResetText.text = "Tap again to Reset!";
            }
            else
            {
                GameObject.Find("ProjectRoot").GetComponent<ProjectRoot>().ResetGame();
            }
        }
        #endregion

        public override void Close()
        {
            // Hides the animated background that Init showed, before the base panel closes.
            ViewManager.HideAnimatedBackground();
            
            base.Close();
        }
    }
}
