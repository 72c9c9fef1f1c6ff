/*
 * Runs the new-player flow as three timed steps: pick a gender, type a name, then confirm. Init
 * hides every step element and starts the first coroutine. Each button handler updates state and
 * starts the next coroutine, so the handlers are meant to be reached in the order gender, Next,
 * confirm name, confirm player. The chosen gender lives in _currentGender and picks one of two
 * head customization ids, which is assigned on Next and unlocked on the final confirm. Two
 * debug-only skip buttons bypass the flow, set up a fixed female player and mark tutorials
 * finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using QUARENEX.Business;
using QUARENEX.Models;
using Melsatra;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace QUARENEX.Views

{
    public class CreatePlayerPanelView : BasePanelView

    {
        [Header("Step 1")]
        public CanvasGroup Step1Container;

        public Image MaleButtonBackground;
        public Image FemaleButtonBackground;
        public Button NextButton;

        [Header("Step 2")]
        public CanvasGroup Step2Container;

        public PlayerAnimator PlayerAnimator;
        public GameObject PlayerNameContainer;
        public InputField PlayerNameText;
        public CanvasGroup IntroBubble;
        public CanvasGroup ConfirmBubble;
        public Text ConfirmBubbleText;
        public Button ConfirmNameButton;
        public Button ConfirmPlayerButton;
        public Button SkipInitTutorialButton;
        public Button SkipAllTutorialButton;
        private string _currentGender;

        /// <summary>
        /// Head customization ids, one per gender. Next assigns the matching id so the walking
        /// preview wears it, and the final confirm unlocks it.
        /// </summary>
        private int _maleHeadId = 106;
        private int _femaleHeadId = 102;

        /// <summary>
        /// These spots are fetched in Init and read by OnNextButtonClick when skinning the preview,
        /// so Init must run before Next is pressed.
        /// </summary>
        public UserCustomizationSpot PlayerHead { get; set; }
        public UserCustomizationSpot PlayerBody { get; set; }
        public UserCustomizationSpot PlayerHat { get; set; }

        public void Init()
        {
            PlayerHead = UserService.GetUserCustomizationSpot("PlayerHead");
            PlayerBody = UserService.GetUserCustomizationSpot("PlayerBody");
            PlayerHat = UserService.GetUserCustomizationSpot("PlayerHat");

            PlayerAnimator.Init("Animations/SkeletonData/Player/player_SkeletonData");

            ViewManager.ShowAnimatedBackground("Yellow", 6);
            // Every step element starts hidden or transparent; the coroutines and handlers below
            // reveal them one at a time.
            Step1Container.alpha = 0f;
            NextButton.gameObject.SetActive(false);
            Step2Container.alpha = 0f;
            IntroBubble.alpha = 0f;
            ConfirmBubble.alpha = 0f;
            PlayerNameContainer.SetActive(false);
            ConfirmNameButton.gameObject.SetActive(false);
            ConfirmPlayerButton.gameObject.SetActive(false);

            StartCoroutine(StepOneAnimation());

            ClearDisposables();

            // The skip buttons show only in a debug build with cheats enabled, and the gender
            // handlers hide them again once a choice is made.
            SkipInitTutorialButton.gameObject.SetActive(Debug.isDebugBuild && ProjectApplicationDetails.CurrentDetails.EnableCheat);
            SkipAllTutorialButton.gameObject.SetActive(Debug.isDebugBuild && ProjectApplicationDetails.CurrentDetails.EnableCheat);

            PlayerNameText.keyboardType = TouchScreenKeyboardType.NamePhonePad;

            RefreshLanguage();
        }

        private IEnumerator StepOneAnimation()
        {
            // Waits one second of real time, which WaitForSecondsRealtime counts regardless of
            // Time.timeScale. It then pops Step 1 in over 0.3 s, scaling from 0.8 to 1 with an
            // OutBack overshoot of 2 while fading alpha from 0 to 1.
            yield return new WaitForSecondsRealtime(1f);

            Step1Container.transform.localScale = Vector3.one * 0.8f;
            Step1Container.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack, 2f);
            Step1Container.DOFade(1f, 0.3f);
        }

        public void OnMaleButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Choosing a gender only highlights its button and reveals Next; nothing is saved
            // until later handlers run, and picking the other gender afterwards just swaps the
            // highlight.
            _currentGender = "Male";
            MaleButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_select");
            FemaleButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_white");

            NextButton.gameObject.SetActive(true);
            SkipInitTutorialButton.gameObject.SetActive(false);
            SkipAllTutorialButton.gameObject.SetActive(false);

            UserService.TrackStats("create_001_choosegender", "Male");
        }

        public void OnFemaleButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            _currentGender = "Female";
            MaleButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_white");
            FemaleButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_select");

            NextButton.gameObject.SetActive(true);
            SkipInitTutorialButton.gameObject.SetActive(false);
            SkipAllTutorialButton.gameObject.SetActive(false);

            UserService.TrackStats("create_001_choosegender", "Female");
        }

        public void OnNextButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            NextButton.gameObject.SetActive(false);

            // Only "Male" and "Female" assign a head. An unset gender assigns nothing, though Next
            // is only revealed by a gender button.
            switch (_currentGender)
            {
                case "Male":
                    UserService.AssignUserCustomization(UserService.GetUserCustomization(_maleHeadId));
                    break;

                case "Female":
                    UserService.AssignUserCustomization(UserService.GetUserCustomization(_femaleHeadId));
                    break;
            }

            PlayerAnimator.PlayAnimation("Walk");
            // Skins the preview from the three spots, after the head assignment above.
            PlayerAnimator.UpdatePlayerSkin(PlayerHead.CustomizationId, PlayerBody.CustomizationId, PlayerHat.CustomizationId);

            UserService.TrackStats("create_002_next");

            StartCoroutine(StepTwoAnimation());
        }

        private IEnumerator StepTwoAnimation()
        {
            // Timeline from the Next click: at 0.2 s Step 1 slides to x = -640 over 0.5 s and the
            // player is parked at x = 450. At 1.2 s Step 2 appears and the player walks to x = 0
            // over 3 s. At 4.2 s the player idles and the name field and intro bubble appear, and
            // at 4.6 s the input field gets focus.
            yield return new WaitForSecondsRealtime(0.2f);

            var step1Rect = Step1Container.GetComponent<RectTransform>();
            step1Rect.DOAnchorPosX(-640, 0.5f).SetEase(Ease.InBack, 1f);

            var playerRect = PlayerAnimator.GetComponent<RectTransform>();
            playerRect.anchoredPosition = new Vector2(450, playerRect.anchoredPosition.y);
            yield return new WaitForSecondsRealtime(1f);
            Step2Container.alpha = 1;
            playerRect.DOAnchorPosX(0, 3f).SetEase(Ease.Linear);

            yield return new WaitForSecondsRealtime(3f);
            PlayerAnimator.PlayAnimation("IdleUI");
            PlayerNameContainer.SetActive(true);
            SoundManager.Play("SFX_speech_bubble");

            IntroBubble.transform.localScale = Vector3.one * 0.8f;
            IntroBubble.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack, 2f);
            IntroBubble.DOFade(1f, 0.3f);
            yield return new WaitForSecondsRealtime(0.4f);
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(PlayerNameText.gameObject);
        }

        public void OnInputFieldUpdated()
        {
            // The null or empty check runs first, so Trim is never called on null. A
            // whitespace-only name such as "   " trims to length 0 and keeps the button hidden.
            if (string.IsNullOrEmpty(PlayerNameText.text) || PlayerNameText.text.Trim().Length == 0)
            {
                ConfirmNameButton.gameObject.SetActive(false);
            }
            else
            {
                ConfirmNameButton.gameObject.SetActive(true);
            }
        }

        public void OnConfirmNameButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ConfirmNameButton.gameObject.SetActive(false);
            PlayerNameContainer.SetActive(false);

            // The name is trimmed here and again wherever it is used, so surrounding spaces never
            // reach the stats, the bubble text or the saved player.
            UserService.TrackStats("create_003_confirmname", PlayerNameText.text.Trim());

            StartCoroutine(StepThreeAnimation());
        }

        private IEnumerator StepThreeAnimation()
        {
            // Fades the intro bubble out over 0.2 s and formats the confirm text with the trimmed
            // name. After 0.5 s it pops the confirm bubble in the same way as the intro bubble,
            // and shows the confirm button without waiting for that 0.3 s pop to end.
            PlayerAnimator.PlayAnimation("Happy");
            IntroBubble.DOFade(0, 0.2f);
            ConfirmBubbleText.text = string.Format(UserService.GetUIText("SelectCharacterPanelText4"), PlayerNameText.text.Trim());
            yield return new WaitForSecondsRealtime(0.5f);
            SoundManager.Play("SFX_speech_bubble");

            ConfirmBubble.transform.localScale = Vector3.one * 0.8f;
            ConfirmBubble.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack, 2f);
            ConfirmBubble.DOFade(1f, 0.3f);
            ConfirmPlayerButton.gameObject.SetActive(true);
        }

        public void OnConfirmPlayerButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // Saves the name and gender first, then unlocks the head that Next had only assigned.
            UserService.UpdatePlayer(PlayerNameText.text.Trim(), _currentGender);

            switch (_currentGender)
            {
                case "Male":
                    UserService.UnlockUserCustomization(UserService.GetUserCustomization(_maleHeadId), true);
                    break;

                case "Female":
                    UserService.UnlockUserCustomization(UserService.GetUserCustomization(_femaleHeadId), true);
                    break;
            }

            UserService.TrackStats("create_004_go");

            // Hiding the background, closing and the IntroDialog tutorial check all run inside the
            // overlay callback, so the panel stays up until the scene-switch overlay invokes it.
            ViewManager.GameOverlayView.ShowSwitchSceneOverlay(() =>
            {
                ViewManager.HideAnimatedBackground();
                Close();
                UserService.CheckStartTutorial("IntroDialog");
            }, "Kitchen", false);
        }

        public void OnSkipInitTutorialButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.UpdateUsedCheat();

            // Both skip paths replace Steps 1 to 3 with a female player named "Player", and unlock
            // and assign the female head.
            UserService.UnlockUserCustomization(UserService.GetUserCustomization(_femaleHeadId), true);
            UserService.AssignUserCustomization(UserService.GetUserCustomization(_femaleHeadId));
            UserService.UpdatePlayer("Player", "Female");

            // Marks tutorials finished in the dictionary's enumeration order and stops after the
            // one named FinishDialog. Only that tutorial and those enumerated before it are saved;
            // if no tutorial has that name, every one is marked.
            foreach (var tutorial in UserService.UserTutorialDict.Values)
            {
                tutorial.ActionType = "Finished";
                UserTutorialDao.Save(tutorial);

                if (tutorial.TutorialName == "FinishDialog")
                {
                    break;
                }
            }

            ViewManager.HideAnimatedBackground();
            Close();
        }

        public void OnSkipAllTutorialButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.UpdateUsedCheat();

            UserService.UnlockUserCustomization(UserService.GetUserCustomization(_femaleHeadId), true);
            UserService.AssignUserCustomization(UserService.GetUserCustomization(_femaleHeadId));
            UserService.UpdatePlayer("Player", "Female");

            // Unlike the init skip, this clears the tutorial list view's subscriptions and marks
            // every tutorial finished, with no stopping point.
            ViewManager.TutorialListView.ClearDisposables();
            foreach (var tutorial in UserService.UserTutorialDict.Values)
            {
                tutorial.ActionType = "Finished";
                UserTutorialDao.Save(tutorial);
            }

            ViewManager.HideAnimatedBackground();
            Close();
        }
    }
}
