/*
 * Plays a scripted chef-challenge cutscene on a UI overlay and picks one of two sequences from the
 * next diner level's ChefChallengeNpcId. Init lines up UI tables with the map's tables, loads the
 * player's customization spots, then calls InitCookTestAnimation for id 1 or InitNpcServeAnimation
 * for ids 2 and 3. Each setup method places the actors at named scene spots and starts the first
 * coroutine of a two-scene chain. The second coroutine is started from the callback of
 * ShowSwitchSceneOverlay. Every path ends with a white-out overlay that calls Close, which
 * restores the HUD, map and camera and completes the challenge; OnSkipButtonClick stops the
 * coroutines and goes straight to that ending.
 */
using DG.Tweening;
using QUARENEX.Business;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class ChefChallengeTransitionOverlayView : BasePanelView
    {
        /// <summary>
        /// Customization spots read from UserService in Init; their CustomizationId values dress
        /// the player animator and choose the pet.
        /// </summary>
        private UserCustomizationSpot _playerHead;

        private UserCustomizationSpot _playerBody;

        private UserCustomizationSpot _playerHat;

        private UserCustomizationSpot _kitchenPet;

        private UserData _userData;

        public GameObject KitchenContainer;

        public Image KitchenTable;

        public GameObject KitchenDomeContainer;

        public GameObject KitchenRecipeContainer;

        public Image KitchenRecipeIcon;

        public PlayerAnimator PlayerAnimator;

        public PetAnimator PetAnimator;

        public GameObject RestaurantContainer;

        public UIAnimator DomeAnimator;

        public CanvasGroup RestaurantRecipeContainer;

        public Image RestaurantRecipeIcon;

        public Image RestaurantTable;

        public NpcAnimator NpcAnimator;

        public CanvasGroup NpcBubble;

        public Text NpcBubbleText1;

        public Text NpcBubbleText2;

        public WaiterAnimator WaiterAnimator;

        /// <summary>
        /// Scene marker transforms set in the inspector; Init indexes them by GameObject name into
        /// _sceneSpotDict for the position lookups used by both cutscenes.
        /// </summary>
        public List<Transform> SceneSpotList;

        private Dictionary<string, Transform> _sceneSpotDict;

        public Text DescriptionText;

        public Button SkipButton;

        /// <summary>
        /// Main camera position saved in Init before it is shifted, so that Close can put it back.
        /// </summary>
        private Vector3 _originalCameraPosition;

        private Camera _UICamera;

        private bool _inited;

        /// <summary>
        /// Finds the GameObject tagged "UICamera" on first access and caches its Camera; Unity's
        /// overloaded null check also repeats the lookup if the cached camera has been destroyed.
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

        public ChefChallengeTransitionOverlayView()
        {
        }

        public void Init()
        {
            SoundManager.PlayMusic("BG_serving");
            // The position is saved before the shift below, so Close restores the pre-cutscene
            // view; for example, a camera at y = 10 moves to y = -135 while the overlay is open.
            _originalCameraPosition = Camera.main.transform.position;
            Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y - 145f, Camera.main.transform.position.z);
            if (!_inited)
            {
                _userData = UserService.UserData;
                _playerHead = UserService.GetUserCustomizationSpot("PlayerHead");
                _playerBody = UserService.GetUserCustomizationSpot("PlayerBody");
                _playerHat = UserService.GetUserCustomizationSpot("PlayerHat");
                _kitchenPet = UserService.GetUserCustomizationSpot("KitchenPet");
                // The table's world position is projected to viewport coordinates by the main
                // camera and then unprojected by the UI camera, so the UI table covers the map
                // table on screen. This runs after the camera shift, so it matches the shifted
                // view.
                Vector3 viewportPosition = Camera.main.WorldToViewportPoint(ViewManager.MapView.KitchenTable.transform.position);
                Vector3 worldPosition = UICamera.ViewportToWorldPoint(viewportPosition);
                KitchenTable.transform.position = worldPosition;
                viewportPosition = Camera.main.WorldToViewportPoint(ViewManager.MapView.RestaurantTable.transform.position);
                worldPosition = UICamera.ViewportToWorldPoint(viewportPosition);
                RestaurantTable.transform.position = worldPosition;
                RectTransform npcRect = NpcAnimator.GetComponent<RectTransform>();
                // Lowers the NPC by 70 anchored units; this sits in the guarded block, so it only
                // happens when _inited is false.
                npcRect.anchoredPosition = new Vector2(npcRect.anchoredPosition.x, npcRect.anchoredPosition.y - 70f);
                // Keys are GameObject names: two spots with the same name make ToDictionary throw,
                // and a spot name used later that is not in the list makes the indexer throw
                // KeyNotFoundException.
                _sceneSpotDict = SceneSpotList.ToDictionary((Transform x) => x.gameObject.name);
                PlayerAnimator.Init("Animations/SkeletonData/Player/player_SkeletonData");
                WaiterAnimator.Init(string.Empty);
                DomeAnimator.Init("Animations/SkeletonData/UI/serve_dome_SkeletonData");
            }
            // The sprites are copied on every call, outside the guarded block, so the overlay
            // tables show whatever the map tables currently display; SetNativeSize resizes each
            // image to its sprite's pixel size.
            RestaurantTable.sprite = ViewManager.MapView.RestaurantTable.sprite;
            RestaurantTable.SetNativeSize();
            KitchenTable.sprite = ViewManager.MapView.KitchenTable.sprite;
            KitchenTable.SetNativeSize();
            // The skip button is shown only when the application details enable cheats.
            SkipButton.gameObject.SetActive(ProjectApplicationDetails.CurrentDetails.EnableCheat);
            RefreshLanguage();
            // An id other than 1, 2 or 3 starts no cutscene, so no coroutine runs and nothing
            // reaches Close.
            switch (_userData.NextDinerLevel.ChefChallengeNpcId)
            {
                case 1:
                {
                    InitCookTestAnimation();
                    break;
                }
                case 2:
                case 3:
                {
                    InitNpcServeAnimation();
                    break;
                }
            }
        }

        /// <summary>
        /// Sets up the kitchen tasting scene. The waiter and pet are hidden, the player stands at
        /// the right spot and the NPC at the left spot, and SetAsLastSibling draws the player above
        /// its siblings. The bubble starts transparent until the NPC starts thinking.
        /// </summary>
        public void InitCookTestAnimation()
        {
            WaiterAnimator.gameObject.SetActive(false);
            PetAnimator.gameObject.SetActive(false);
            PlayerAnimator.UpdatePlayerSkin(_playerHead.CustomizationId, _playerBody.CustomizationId, _playerHat.CustomizationId);
            PlayerAnimator.PlayAnimation("Nervous", true, null, null);
            PlayerAnimator.FlipAnimation(false);
            PlayerAnimator.GetComponent<RectTransform>().SetAsLastSibling();
            PlayerAnimator.transform.position = _sceneSpotDict["KitchenRightSpot"].position;
            NpcAnimator.Init(_userData.NextDinerLevel.ChefChallengeNpcId, "StandEat", true, false);
            NpcAnimator.transform.position = _sceneSpotDict["KitchenLeftSpot"].position;
            NpcAnimator.FlipAnimation(true);
            NpcAnimator.transform.localScale = Vector3.one;
            NpcBubble.alpha = 0f;
            StartCoroutine(CookTestScene1Animation());
        }

        /// <summary>
        /// Waits use WaitForSecondsRealtime, so the 4 s, 3 s and 2.2 s beats run even if
        /// Time.timeScale is zero.
        /// </summary>
        private IEnumerator CookTestScene1Animation()
        {
            ViewManager.HUDView.gameObject.SetActive(false);
            ViewManager.MapView.EnterCutsceneAnimation("ChefChallenge");
            KitchenContainer.SetActive(true);
            DescriptionText.text = string.Empty;
            string tweenerText = ViewManager.GetTweenerText(DescriptionText, UserService.GetOtherText("ChefChallengeDescriptionText", _userData.NextDinerLevel.Level));
            // Types at 40 characters per second: a 120-character description takes 3 s.
            float duration = tweenerText.Length / 40f;
            DescriptionText.DOText(tweenerText, duration, true, ScrambleMode.None, null).SetEase(Ease.Linear);
            RestaurantContainer.SetActive(false);
            ViewManager.MapView.UpdateMap("Kitchen");
            KitchenRecipeContainer.SetActive(true);
            KitchenDomeContainer.SetActive(false);
            // Takes the entry with the lowest CutsceneOrder among those that have a
            // ChefChallengeRecipe; First throws InvalidOperationException if no entry has one.
            Recipe recipe = UserService.UserChefChallengeRecipeList
                .Where((UserChefChallengeRecipe x) => x.ChefChallengeRecipe != null)
                .OrderBy((UserChefChallengeRecipe x) => x.ChefChallengeRecipe.CutsceneOrder)
                .First().Recipe;
            KitchenRecipeIcon.sprite = ViewManager.GetRecipeSprite(recipe.Icon);
            KitchenRecipeIcon.SetNativeSize();
            ViewManager.UpdateRecipeIconPosition(KitchenRecipeIcon, null);
            yield return new WaitForSecondsRealtime(4f);
            NpcAnimator.PlayAnimation("Idle", true, null, null);
            yield return new WaitForSecondsRealtime(3f);
            NpcAnimator.PlayAnimation("Think", true, null, null);
            // The bubble fades in over 0.2 s while scaling from 0.9 to 1 with an OutBack overshoot
            // of 3, which gives a small pop.
            NpcBubble.DOFade(1f, 0.2f);
            NpcBubble.transform.localScale = Vector3.one * 0.9f;
            NpcBubble.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack, 3f);
            NpcBubbleText1.text = string.Empty;
            NpcBubbleText2.text = string.Empty;
            tweenerText = ViewManager.GetTweenerText(NpcBubbleText1, UserService.GetOtherText("ChefChallengeBubbleText1", _userData.NextDinerLevel.Level));
            // The bubble text types at 20 characters per second, half the description speed: 44
            // characters take 2.2 s.
            duration = tweenerText.Length / 20f;
            NpcBubbleText1.DOText(tweenerText, duration, true, ScrambleMode.None, null).SetEase(Ease.Linear);
            yield return new WaitForSecondsRealtime(2.2f);
            // The second scene is started inside the overlay callback, so it begins only after the
            // switch-scene overlay signals it.
            ViewManager.GameOverlayView.ShowSwitchSceneOverlay(delegate()
            {
                StartCoroutine(CookTestScene2Animation());
            }, "Restaurant", true);
        }

        private IEnumerator CookTestScene2Animation()
        {
            DescriptionText.text = string.Empty;
            NpcAnimator.PlayAnimation("Think", true, null, null);
            yield return new WaitForSecondsRealtime(2f);
            NpcAnimator.PlayAnimation("Talk", true, null, null);
            yield return new WaitForSecondsRealtime(0.5f);
            string tweenerText = ViewManager.GetTweenerText(NpcBubbleText2, UserService.GetOtherText("ChefChallengeBubbleText2", _userData.NextDinerLevel.Level));
            // The second bubble line types at 60 characters per second, so 90 characters finish in
            // 1.5 s.
            float duration = tweenerText.Length / 60f;
            NpcBubbleText2.DOText(tweenerText, duration, true, ScrambleMode.None, null).SetEase(Ease.Linear);
            yield return new WaitForSecondsRealtime(2f);
            tweenerText = ViewManager.GetTweenerText(DescriptionText, UserService.GetOtherText("ChefChallengeFinishText", _userData.NextDinerLevel.Level));
            duration = tweenerText.Length / 40f;
            DescriptionText.DOText(tweenerText, duration, true, ScrambleMode.None, null).SetEase(Ease.Linear);
            NpcAnimator.PlayAnimation("Happy", true, null, null);
            PlayerAnimator.PlayAnimation("Happy", true, null, null);
            NpcBubble.DOFade(0f, 0.2f);
            yield return new WaitForSecondsRealtime(6f);
            // After the 6 s hold, the white-out overlay calls Close, which ends this path.
            ViewManager.GameOverlayView.ShowWhiteOutOverlay(delegate()
            {
                Close();
            });
        }

        /// <summary>
        /// Sets up the serving scene. The dome is shown instead of the kitchen recipe, and the NPC
        /// is seated at RestaurantSitSpot at 0.9 scale but hidden until the restaurant scene.
        /// SetAsFirstSibling draws the player beneath its siblings.
        /// </summary>
        public void InitNpcServeAnimation()
        {
            KitchenRecipeContainer.SetActive(false);
            KitchenDomeContainer.SetActive(true);
            NpcAnimator.transform.position = _sceneSpotDict["RestaurantSitSpot"].position;
            NpcAnimator.Init(_userData.NextDinerLevel.ChefChallengeNpcId, "Sit", true, false);
            NpcAnimator.FlipAnimation(false);
            NpcAnimator.transform.localScale = Vector3.one * 0.9f;
            NpcAnimator.gameObject.SetActive(false);
            NpcBubble.alpha = 0f;
            WaiterAnimator.gameObject.SetActive(true);
            WaiterAnimator.PlayAnimation("IdleHold", true, null, null);
            PlayerAnimator.UpdatePlayerSkin(_playerHead.CustomizationId, _playerBody.CustomizationId, _playerHat.CustomizationId);
            PlayerAnimator.PlayAnimation("IdleUI", true, null, null);
            PlayerAnimator.FlipAnimation(true);
            PlayerAnimator.GetComponent<RectTransform>().SetAsFirstSibling();
            PlayerAnimator.transform.position = _sceneSpotDict["KitchenPlayerWaveSpot"].position;
            // The pet is shown only when its customization exists and the user's DinerLevel has
            // reached its UnlockDinerLevel; with an unlock level of 5, a user at level 4 sees no
            // pet.
            if (_kitchenPet.Customization == null || UserService.UserData.DinerLevel < _kitchenPet.Customization.UnlockDinerLevel)
            {
                PetAnimator.gameObject.SetActive(false);
            }
            else
            {
                PetAnimator.Init(_kitchenPet.CustomizationId, "Idle", true);
                PetAnimator.FlipAnimation(true);
                PetAnimator.gameObject.SetActive(true);
            }
            DomeAnimator.PlayAnimation("Idle", true, null, null);
            StartCoroutine(NpcServeScene1Animation());
        }

        private IEnumerator NpcServeScene1Animation()
        {
            ViewManager.HUDView.gameObject.SetActive(false);
            ViewManager.MapView.EnterCutsceneAnimation("ChefChallenge");
            KitchenContainer.SetActive(true);
            DescriptionText.text = string.Empty;
            RestaurantContainer.SetActive(false);
            ViewManager.MapView.UpdateMap("Kitchen");
            WaiterAnimator.transform.position = _sceneSpotDict["KitchenWaiterSpot"].position;
            // The description starts typing after 1.5 s, together with the waiter's one-shot
            // KitchenTransition clip, and the player waves 0.5 s later.
            yield return new WaitForSecondsRealtime(1.5f);
            string tweenerText = ViewManager.GetTweenerText(DescriptionText, UserService.GetOtherText("ChefChallengeDescriptionText", _userData.NextDinerLevel.Level));
            float duration = tweenerText.Length / 40f;
            DescriptionText.DOText(tweenerText, duration, true, ScrambleMode.None, null).SetEase(Ease.Linear);
            WaiterAnimator.PlayAnimation("KitchenTransition", false, null, null);
            yield return new WaitForSecondsRealtime(0.5f);
            PlayerAnimator.PlayAnimation("Wave", true, null, null);
            // activeSelf reflects the unlock check in InitNpcServeAnimation, so the heart
            // animation plays only for a pet that was set up.
            if (PetAnimator.gameObject.activeSelf)
            {
                PetAnimator.PlayAnimation("HeartGood", true, null, null);
            }
            yield return new WaitForSecondsRealtime(3.5f);
            ViewManager.GameOverlayView.ShowSwitchSceneOverlay(delegate()
            {
                StartCoroutine(NpcServeScene2Animation());
            }, "Restaurant", true);
        }

        /// <summary>
        /// Switches the containers and the map to the restaurant, moves the waiter, reveals the
        /// seated NPC and shows the first recipe icon at full opacity under the dome.
        /// </summary>
        private IEnumerator NpcServeScene2Animation()
        {
            KitchenContainer.SetActive(false);
            RestaurantContainer.SetActive(true);
            ViewManager.MapView.UpdateMap("Restaurant");
            DescriptionText.text = string.Empty;
            WaiterAnimator.transform.position = _sceneSpotDict["RestaurantWaiterSpot"].position;
            WaiterAnimator.PlayAnimation("Idle", true, null, null);
            NpcAnimator.gameObject.SetActive(true);
            RestaurantRecipeContainer.alpha = 1f;
            // Uses the same lowest-CutsceneOrder selection as the kitchen scene, so the dish
            // revealed here is the one shown earlier in the kitchen.
            Recipe recipe = UserService.UserChefChallengeRecipeList
                .Where((UserChefChallengeRecipe x) => x.ChefChallengeRecipe != null)
                .OrderBy((UserChefChallengeRecipe x) => x.ChefChallengeRecipe.CutsceneOrder)
                .First().Recipe;
            RestaurantRecipeIcon.sprite = ViewManager.GetRecipeSprite(recipe.Icon);
            RestaurantRecipeIcon.SetNativeSize();
            ViewManager.UpdateRecipeIconPosition(RestaurantRecipeIcon, null);
            yield return new WaitForSecondsRealtime(0.5f);
            // The dome's one-shot TransitionOut clip plays, and the finish text starts 1 s later.
            DomeAnimator.PlayAnimation("TransitionOut", false, null, null);
            yield return new WaitForSecondsRealtime(1f);
            string tweenerText = ViewManager.GetTweenerText(DescriptionText, UserService.GetOtherText("ChefChallengeFinishText", _userData.NextDinerLevel.Level));
            float duration = tweenerText.Length / 40f;
            DescriptionText.DOText(tweenerText, duration, true, ScrambleMode.None, null).SetEase(Ease.Linear);
            // Ids 1 and 3 show one dish with a Good then Great reaction; id 2 reacts with
            // FinishGreat straight away and then eats through up to three dishes.
            switch (_userData.NextDinerLevel.ChefChallengeNpcId)
            {
                case 1:
                case 3:
                {
                    // Total hold before the white-out is 1.5 + 2 + 3.6 + 5 = 12.1 s of real time.
                    NpcAnimator.PlayAnimation("FinishGood", false, null, null);
                    yield return new WaitForSecondsRealtime(1.5f);
                    WaiterAnimator.PlayAnimation("RestaurantTransition", false, null, null);
                    yield return new WaitForSecondsRealtime(2f);
                    NpcAnimator.PlayAnimation("Eat", true, null, null);
                    yield return new WaitForSecondsRealtime(3.6f);
                    NpcAnimator.PlayAnimation("FinishGreat", true, null, null);
                    yield return new WaitForSecondsRealtime(5f);
                    ViewManager.GameOverlayView.ShowWhiteOutOverlay(delegate()
                    {
                        Close();
                    });
                    break;
                }
                case 2:
                {
                    NpcAnimator.PlayAnimation("FinishGreat", false, null, null);
                    yield return new WaitForSecondsRealtime(1.5f);
                    WaiterAnimator.PlayAnimation("RestaurantTransition", false, null, null);
                    yield return new WaitForSecondsRealtime(2f);
                    // This filters on both Recipe and ChefChallengeRecipe, so entries missing
                    // either are skipped. At most 3 dishes are shown.
                    IEnumerable<UserChefChallengeRecipe> servedRecipes = UserService.UserChefChallengeRecipeList
                        .Where((UserChefChallengeRecipe x) => x.Recipe != null && x.ChefChallengeRecipe != null)
                        .OrderBy((UserChefChallengeRecipe x) => x.ChefChallengeRecipe.CutsceneOrder)
                        .Take(3);
                    // On the first pass the container alpha is still 1, so the slide-in is
                    // skipped. Each pass fades the container out over 0.3 s and then waits 1 s, so
                    // later passes see alpha 0 and slide the icon back in. For three dishes this
                    // gives 3 + 3.5 + 3.5 = 10 s before the final 1 s wait.
                    foreach (UserChefChallengeRecipe userRecipe in servedRecipes)
                    {
                        RestaurantRecipeIcon.sprite = ViewManager.GetRecipeSprite(userRecipe.Recipe.Icon);
                        RestaurantRecipeIcon.SetNativeSize();
                        if (RestaurantRecipeContainer.alpha == 0f)
                        {
                            // From(true) treats (0, 15) as an offset from the current anchored
                            // position, so the icon slides 15 units down into place.
                            // SetUpdate(true) makes these tweens ignore Time.timeScale like the
                            // realtime waits.
                            RestaurantRecipeContainer.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0f, 15f), 0.2f, false).SetEase(Ease.Linear).From(true).SetUpdate(true);
                            RestaurantRecipeContainer.DOFade(1f, 0.25f).SetEase(Ease.OutQuad).SetUpdate(true);
                            yield return new WaitForSecondsRealtime(0.5f);
                        }
                        NpcAnimator.PlayAnimation("Eat", true, null, null);
                        yield return new WaitForSecondsRealtime(2f);
                        RestaurantRecipeContainer.DOFade(0f, 0.3f).SetUpdate(true);
                        NpcAnimator.PlayAnimation("Idle", true, null, null);
                        yield return new WaitForSecondsRealtime(1f);
                    }
                    yield return new WaitForSecondsRealtime(1f);
                    ViewManager.GameOverlayView.ShowWhiteOutOverlay(delegate()
                    {
                        Close();
                    });
                    break;
                }
            }
        }

        /// <summary>
        /// Undoes the cutscene state in order: HUD back on, map out of cutscene mode with the
        /// Kitchen menu and map, and the camera returned to the position saved in Init. The panel
        /// then closes before the challenge is completed.
        /// </summary>
        public override void Close()
        {
            ViewManager.HUDView.gameObject.SetActive(true);
            ViewManager.MapView.LeaveCutsceneAnimation();
            ViewManager.HUDView.ToggleMenu("Kitchen", true);
            ViewManager.MapView.UpdateMap("Kitchen");
            Camera.main.transform.position = _originalCameraPosition;
            base.Close();
            UserService.CompleteChefChallenge();
            // The level-up flag is read after CompleteChefChallenge has run; the panel is shown
            // before its Init is called.
            if (UserService.UserData.ShowDinerLevelUp)
            {
                ViewManager.DinerLevelUpPanelView.Show(true);
                ViewManager.DinerLevelUpPanelView.Init();
            }
        }

        public void OnSkipButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Stops every coroutine on this component, which halts whichever cutscene scene is
            // running, then ends through the same white-out and Close as a normal finish.
            StopAllCoroutines();
            ViewManager.GameOverlayView.ShowWhiteOutOverlay(delegate()
            {
                Close();
                return;
            });
        }
    }
}
