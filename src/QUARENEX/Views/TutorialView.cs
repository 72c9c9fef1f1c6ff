/*
 * Plays one tutorial step: optional pointing hands plus an NPC speech bubble whose text types out,
 * then waits for taps to move on. Init resets state, positions the panel and starts the
 * StartTutorial coroutine. After TutorialStartDelay that coroutine fades in the hands and the
 * bubble and types the text. OnContinueButtonClick depends on the _enableContinue flag set by
 * EnableContinue: before it is set a tap skips the typing, and after it is set a tap finishes the
 * tutorial or chains to the next dialog. Waits use real time and tweens use SetUpdate(true), so
 * the sequence runs even when Time.timeScale is zero.
 */
using QUARENEX.Business;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class TutorialView : BaseUIView
    {
        /// <summary>
        /// When false, the whole text appears at once instead of being typed out.
        /// </summary>
        public bool AnimateBubbleText = true;
        public float TutorialStartDelay;
        Camera _UICamera;

        public GameObject PreStartBlocker;
        public List<SkeletonGraphic> TutorialHandList;
        public CanvasGroup NpcBubble;
        public Text NpcNameText;
        public Text NpcBubbleText;
        public Image NextSprite;
        public NpcAnimator NpcAnimator;
        public RectTransform PanelRect;

        string _tutorialName;
        /// <summary>
        /// False while text is still typing. A tap in that state skips the typing instead of
        /// advancing.
        /// </summary>
        bool _enableContinue;

        string _tutorialText = string.Empty;
        /// <summary>
        /// Text returned by ViewManager.GetTweenerText for the bubble. It is assigned directly when
        /// a tap skips the typing.
        /// </summary>
        string _tweenerText = string.Empty;

        DG.Tweening.Tweener _textTweener;

        public Camera UICamera
        {
            get
            {
                // Found once through the UICamera tag, then cached.
                if (_UICamera == null)
                    _UICamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
                return _UICamera;
            }
        }
            
        /// <summary>
        /// Init can run again on the same view, as when IntroDialog chains to IntroDialog2, so all
        /// typing state is reset here. Passing hideNpc as false leaves the NPC visible across the
        /// chained step.
        /// </summary>
        public void Init(string tutorialName, bool hideNpc = true)
        {
            _tutorialName = tutorialName;

            if (PreStartBlocker != null)
                PreStartBlocker.gameObject.SetActive(true);


            _tutorialText = string.Empty;
            _tweenerText = string.Empty;
            _enableContinue = false;
            foreach (var hand in TutorialHandList)
                hand.color = new Color(1f, 1f, 1f, 0f);
            if (NpcBubble != null)
            {
                var npcId = UserService.GetTutorialNpc(_tutorialName);

                if (hideNpc)
                    NpcAnimator.gameObject.SetActive(false);
                NpcAnimator.Init(npcId, "Idle", true, true);
                NpcBubble.alpha = 0f;
                NpcBubbleText.text = string.Empty;
                NextSprite.gameObject.SetActive(false);
            }

            switch (_tutorialName)
            {
                case "BubbleCollectArrow":
                case "BubbleCookArrow":
                case "BubbleRushArrow":
                    if (PanelRect != null)
                    {
                        // The kitchen table is projected from the main camera into viewport space
                        // and back into the UI camera's world space. Only the panel's y moves to
                        // the table's height, and the panel is then raised a further 110 units in
                        // anchored space.
                        var pos = Camera.main.WorldToViewportPoint(ViewManager.MapView.KitchenTable.transform.position);
                        var _offset = UICamera.ViewportToWorldPoint(pos);
                        PanelRect.transform.position = new Vector3(PanelRect.transform.position.x, _offset.y, PanelRect.transform.position.z);
                        PanelRect.anchoredPosition = new Vector2(PanelRect.anchoredPosition.x, PanelRect.anchoredPosition.y + 110);
                    }
                    break;
            }

            StartCoroutine(StartTutorial());
        }

        public IEnumerator StartTutorial()
        {
            // PreStartBlocker stays active for the length of this delay.
            yield return new WaitForSecondsRealtime(TutorialStartDelay);

            if (PreStartBlocker != null)
                PreStartBlocker.gameObject.SetActive(false);

            foreach (var hand in TutorialHandList)
            {
                hand.DOColor(new Color(1f, 1f, 1f, 1f), 0.2f).SetUpdate(true);
                hand.AnimationState.SetAnimation(0, "Click", true);
            }

            if (NpcBubble != null && NpcAnimator != null)
            {
                var npcId = UserService.GetTutorialNpc(_tutorialName);
                NpcAnimator.gameObject.SetActive(true);
                SoundManager.Play("SFX_speech_bubble");
                // The bubble pops from 80% scale to full while fading in over 0.4 s, and the text
                // starts after that wait.
                NpcBubble.transform.localScale = Vector3.one * 0.8f;
                NpcBubble.transform.DOScale(1, 0.4f).SetEase(Ease.OutBack).SetUpdate(true);
                NpcBubble.DOFade(1, 0.4f).SetEase(Ease.OutBack).SetUpdate(true);

                if (NpcNameText != null)
                    NpcNameText.text = UserService.GetOtherText("NpcName", npcId);
                yield return new WaitForSecondsRealtime(0.4f);

                _tutorialText = UserService.GetTutorialText(_tutorialName);

                NpcAnimator.PlayAnimation("Talk", true);


                if (AnimateBubbleText)
                {
                    _tweenerText = ViewManager.GetTweenerText(NpcBubbleText, _tutorialText);
                    // Text types at 40 characters per second; for example, 120 characters take 3
                    // s.
                    var duration = _tweenerText.Length / 40f;
                    _enableContinue = false;
                    NpcBubbleText.text = string.Empty;
                
                    _textTweener = NpcBubbleText.DOText(_tweenerText, duration).SetEase(Ease.Linear)
                        .OnComplete(() => Invoke("EnableContinue", 0.5f));
                }
                else
                {
                    NpcBubbleText.text = _tutorialText;
                    _tweenerText = _tutorialText;
                    Invoke("EnableContinue", 0.5f);
                }

                // The next indicator appears 0.5 s after typing starts, not after it ends.
                yield return new WaitForSecondsRealtime(0.5f);

                NextSprite.gameObject.SetActive(true);
            }
        }
            
        public void EnableContinue()
        {
            _enableContinue = true;
        }

        public void OnContinueButtonClick()
        {
            // A tap while continue is still disabled only shows the whole text. Moving on needs a
            // later tap, after EnableContinue has run.
            if (!_enableContinue)
            {
                if (_textTweener != null)
                    _textTweener.Complete();
                NpcBubbleText.text = _tweenerText;
            }
            else if (_enableContinue)
            {
                SoundManager.PlayButtonGeneral();

                switch (_tutorialName)
                {
                    // Chains to the second intro dialog on this same view instead of finishing.
                    case "IntroDialog":
                        Init("IntroDialog2", false);
                        break;
                    // Finishing the second dialog marks both intro tutorials as finished.
                    case "IntroDialog2":
                        UserService.CheckFinishTutorial("IntroDialog");
                        UserService.CheckFinishTutorial("IntroDialog2");
                        break;
                    case "PatternHintDialog":
                        UserService.CheckFinishTutorial(_tutorialName);
                        ViewManager.ShopGachaPanelView.OnShowGachaGuideButtonClick();
                        break;
                    case "FinishShopDialog":
                        UserService.CheckFinishTutorial(_tutorialName);
                        // Finishing the shop dialog closes the shop gacha panel inside an overlay
                        // that is passed "Kitchen".
                        ViewManager.GameOverlayView.ShowSwitchSceneOverlay(() =>
                        {
                            ViewManager.ShopGachaPanelView.Close();
                        }, "Kitchen", false);
                        break;
                    case "MagicPowderDialog":
                        UserService.CheckFinishTutorial(_tutorialName);
                        ViewManager.GachaRecipePanelView.ShowMagicPowderContainer();
                        break;
                    default:
                        UserService.CheckFinishTutorial(_tutorialName);
                        break;
                }
            }
        }
    }
}
