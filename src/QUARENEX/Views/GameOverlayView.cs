/*
 * Runs full-screen transition overlays and two small info popups. Each Show*Overlay stores its
 * callback in the shared _transitionCallback and activates TransitionOverlay. It then starts a
 * coroutine that covers the screen, invokes the callback while it is covered, uncovers it, and
 * ends with HideOverlay, which resets every overlay. Because the callback field is shared,
 * starting another transition before the first reaches its callback replaces the first callback.
 * Every wait is real-time, and the white and black fades use SetUpdate(true), so they run even
 * when Time.timeScale is zero. Init must run first.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class GameOverlayView : BaseUIView
    {
        public GameObject TransitionOverlay;
        public CanvasGroup FadeOutOverlay;
        public Image FadeOutBackground;

        public CanvasGroup MagicPowderOverlay;
        public UIAnimator MagicPowderAnimator;

        public CanvasGroup SwitchSceneOverlay;
        public GameObject SwitchSceneBackground;
        public Image SwitchSceneIcon;

        public CanvasGroup TagInfoOverlay;
        public Text TagNameText;
        public Text TagTypeText;

        public CanvasGroup RecipeInfoOverlay;
        public Text RecipeNameText;

        /// <summary>
        /// Ensures the skeleton data loads only once, so repeated Init calls only reset the
        /// overlays.
        /// </summary>
        private bool _inited = false;

        private System.Action _transitionCallback;

        /// <summary>
        /// Both are stored because SwitchSceneAnimation takes no arguments and reads them when it
        /// resumes.
        /// </summary>
        private string _switchSceneMapType;
        private bool _switchSceneFadeEnd;

        public void Init()
        {
            this.gameObject.SetActive(true);

            if(!this._inited)
            {
                this._inited = true;
                this.MagicPowderAnimator.Init("Animations/SkeletonData/UI/magic_powder_cutscene_SkeletonData");
            }

            this.HideOverlay();

            RefreshLanguage();
        }

        /// <summary>
        /// Called at the end of every transition coroutine, so finishing a transition also closes
        /// any open tag or recipe popup.
        /// </summary>
        public void HideOverlay()
        {
            this.TransitionOverlay.gameObject.SetActive(false);

            this.FadeOutOverlay.alpha = 0;
            this.MagicPowderOverlay.alpha = 0;
            this.SwitchSceneOverlay.alpha = 0;
            this.TagInfoOverlay.alpha = 0;
            this.RecipeInfoOverlay.alpha = 0;
        }

        /// <summary>
        /// Only activates the blocker. Within this class, only HideOverlay deactivates it.
        /// </summary>
        public void ShowBlocker()
        {
            this.TransitionOverlay.gameObject.SetActive(true);
        }

        public void ShowCollectRecipeOverlay(System.Action callback = null)
        {
            this._transitionCallback = callback;

            this.TransitionOverlay.gameObject.SetActive(true);

            // Resetting alpha before the coroutine starts makes the fade begin from transparent
            // even if an earlier fade left it partly visible.
            this.FadeOutOverlay.alpha = 0;
            this.FadeOutBackground.color = Color.white;

            this.StartCoroutine(this.CollectRecipeOverlay());
        }

        /// <summary>
        /// Timeline: wait 0.2s, fade to white over 0.2s, hold until 1.0s, run the callback, fade
        /// out over 0.3s, and hide at 1.3s.
        /// </summary>
        private IEnumerator CollectRecipeOverlay()
        {
            yield return new WaitForSecondsRealtime(0.2f);

            this.FadeOutOverlay.DOFade(1, 0.2f)
                .SetUpdate(true);

            yield return new WaitForSecondsRealtime(0.8f);

            if (this._transitionCallback != null)
            {
                this._transitionCallback();
            }

            this.FadeOutOverlay.DOFade(0, 0.3f)
                .SetUpdate(true);

            yield return new WaitForSecondsRealtime(0.3f);

            this.HideOverlay();
        }

        public void ShowWhiteOutOverlay(System.Action callback = null)
        {
            this._transitionCallback = callback;

            this.TransitionOverlay.gameObject.SetActive(true);

            this.FadeOutOverlay.alpha = 0;
            this.FadeOutBackground.color = Color.white;

            this.StartCoroutine(this.WhiteOutAnimation());
        }

        /// <summary>
        /// Timeline: fade in over 0.5s, run the callback at 0.5s, start fading out at 0.6s over
        /// 0.4s, and hide at 1.0s.
        /// </summary>
        private IEnumerator WhiteOutAnimation()
        {
            this.FadeOutOverlay.DOFade(1, 0.5f)
                .SetUpdate(true);

            yield return new WaitForSecondsRealtime(0.5f);

            if (this._transitionCallback != null)
            {
                this._transitionCallback();
            }

            yield return new WaitForSecondsRealtime(0.1f);

            this.FadeOutOverlay.DOFade(0, 0.4f)
                .SetUpdate(true);

            yield return new WaitForSecondsRealtime(0.4f);

            this.HideOverlay();
        }

        public void ShowFastWhiteOutOverlay(System.Action callback = null)
        {
            this._transitionCallback = callback;

            this.TransitionOverlay.gameObject.SetActive(true);

            this.FadeOutOverlay.alpha = 0;
            this.FadeOutBackground.color = Color.white;

            this.StartCoroutine(this.FastWhiteOutAnimation());
        }

        /// <summary>
        /// The alpha jump and the callback run before the first yield, so they happen inside the
        /// ShowFastWhiteOutOverlay call itself. The overlay then holds 0.6s, fades over 0.8s, and
        /// hides at 1.4s.
        /// </summary>
        private IEnumerator FastWhiteOutAnimation()
        {
            this.FadeOutOverlay.alpha = 1;

            if (this._transitionCallback != null)
            {
                this._transitionCallback();
            }

            yield return new WaitForSecondsRealtime(0.6f);

            this.FadeOutOverlay.DOFade(0, 0.8f)
                .SetUpdate(true);

            yield return new WaitForSecondsRealtime(0.8f);

            this.HideOverlay();
        }

        public void ShowBlackOutOverlay(System.Action callback = null)
        {
            this._transitionCallback = callback;

            this.TransitionOverlay.gameObject.SetActive(true);

            this.FadeOutOverlay.alpha = 0;
            this.FadeOutBackground.color = Color.black;

            this.StartCoroutine(this.BlackOutAnimation());
        }

        /// <summary>
        /// Same steps as the white-out, but the fade out takes 0.5s, so the overlay hides at 1.1s.
        /// </summary>
        private IEnumerator BlackOutAnimation()
        {
            this.FadeOutOverlay.DOFade(1, 0.5f)
                .SetUpdate(true);

            yield return new WaitForSecondsRealtime(0.5f);

            if (this._transitionCallback != null)
            {
                this._transitionCallback();
            }

            yield return new WaitForSecondsRealtime(0.1f);

            this.FadeOutOverlay.DOFade(0, 0.5f)
                .SetUpdate(true);

            yield return new WaitForSecondsRealtime(0.5f);

            this.HideOverlay();
        }

        public void ShowFastBlackOutOverlay(System.Action callback = null)
        {
            this._transitionCallback = callback;

            this.TransitionOverlay.gameObject.SetActive(true);

            this.FadeOutOverlay.alpha = 0;
            this.FadeOutBackground.color = Color.black;

            this.StartCoroutine(this.FastBlackOutAnimation());
        }

        /// <summary>
        /// Timeline: fade in over 0.2s, run the callback at 0.2s, fade out immediately over 0.4s,
        /// and hide at 0.6s.
        /// </summary>
        private IEnumerator FastBlackOutAnimation()
        {
            this.FadeOutOverlay.DOFade(1, 0.2f)
                .SetUpdate(true);

            yield return new WaitForSecondsRealtime(0.2f);

            if (this._transitionCallback != null)
            {
                this._transitionCallback();
            }

            this.FadeOutOverlay.DOFade(0, 0.4f)
                .SetUpdate(true);

            yield return new WaitForSecondsRealtime(0.4f);

            this.HideOverlay();
        }

        public void ShowMagicPowderOverlay(System.Action callback = null)
        {
            this._transitionCallback = callback;

            this.MagicPowderAnimator.PlayAnimation("None");

            this.TransitionOverlay.gameObject.SetActive(true);

            this.StartCoroutine(this.MagicPowderAnimation());
        }

        /// <summary>
        /// This fade has no SetUpdate(true), unlike the colour fades. The callback runs at 2.15s
        /// and HideOverlay follows in the same step, with no fade out.
        /// </summary>
        private IEnumerator MagicPowderAnimation()
        {
            SoundManager.Play("SFX_magic_powder");

            this.MagicPowderOverlay.DOFade(1, 0.2f);

            this.MagicPowderAnimator.PlayAnimation("TransitionIn");

            yield return new WaitForSecondsRealtime(2.15f);

            if (this._transitionCallback != null)
            {
                this._transitionCallback();
            }

            this.HideOverlay();
        }

        public void ShowSwitchSceneOverlay(System.Action callback, string mapType, bool fadeEnd = false)
        {
            this._transitionCallback = callback;

            this._switchSceneMapType = mapType;
            this._switchSceneFadeEnd = fadeEnd;

            this.TransitionOverlay.gameObject.SetActive(true);
            // The icon is the visible shape and the plain background stays off. Map types other
            // than the two matched below keep whatever sprite the icon last had.
            this.SwitchSceneBackground.SetActive(false);
            this.SwitchSceneIcon.gameObject.SetActive(true);

            switch(mapType)
            {
                case HUDMenuType.Kitchen:
                    this.SwitchSceneIcon.sprite = ViewManager.UIAtlas.GetSprite("transition_mask");
                    break;


                case "Restaurant":
                    this.SwitchSceneIcon.sprite = ViewManager.UIAtlas.GetSprite("transition_mask_2");
                    break;
            }

            // The icon starts at 15 times its size on an opaque overlay. HideOverlay leaves the
            // scale alone, so it is set again on every call.
            this.SwitchSceneIcon.transform.localScale = Vector3.one * 15;
            this.SwitchSceneOverlay.alpha = 1; 


            this.StartCoroutine(this.SwitchSceneAnimation());
        }

        /// <summary>
        /// Timeline: the icon shrinks from 15 to 2 over 0.3s with OutBack, then at 0.6s to 0.01
        /// over 0.15s. The callback runs at 0.755s. From 1.255s the overlay either fades out
        /// (fadeEnd) or the icon grows back. HideOverlay runs at 1.855s.
        /// </summary>
        private IEnumerator SwitchSceneAnimation()
        {
            this.SwitchSceneIcon.transform.DOScale(2, 0.3f)
                .SetEase(Ease.OutBack, 1);

            SoundManager.Play("SFX_switch_scene_1");

            yield return new WaitForSecondsRealtime(0.6f);

            this.SwitchSceneIcon.transform.DOScale(0.01f, 0.15f)
                .SetEase(Ease.Linear);

            // Waiting 0.155s instead of 0.15s lets the 0.15s shrink finish before the callback
            // runs.
            yield return new WaitForSecondsRealtime(0.155f);

            // With fadeEnd, the solid background replaces the shrunken icon so the screen stays
            // covered while the callback switches scenes.
            if (this._switchSceneFadeEnd)
            {
                this.SwitchSceneBackground.SetActive(true);
                this.SwitchSceneIcon.gameObject.SetActive(false);
            }

            if (this._transitionCallback != null)
            {
                this._transitionCallback();
            }

            yield return new WaitForSecondsRealtime(0.5f);

            if (this._switchSceneFadeEnd)
            {
                this.SwitchSceneOverlay.DOFade(0, 0.4f);
            }
            else
            {
                SoundManager.Play("SFX_switch_scene_2");

                // Kitchen grows the icon to 40 and Restaurant to 90. Any other map type leaves it
                // at 0.01 until HideOverlay.
                switch (this._switchSceneMapType)
                {
                    case HUDMenuType.Kitchen:
                        this.SwitchSceneIcon.transform.DOScale(40, 0.25f)
                            .SetEase(Ease.Linear);
                        break;


                    case "Restaurant":
                        this.SwitchSceneIcon.transform.DOScale(90, 0.25f)
                            .SetEase(Ease.Linear);
                        break;
                }
            }

            yield return new WaitForSecondsRealtime(0.6f);

            this.HideOverlay();
        }

        /// <summary>
        /// Acts as a toggle: at alpha 0 it places and fills the popup, and at any other alpha it
        /// hides it, leaving the position and text unchanged.
        /// </summary>
        public void ShowTagInfoOverlay(Vector3 uiPosition, string tagName, string tagType)
        {
            if (this.TagInfoOverlay.alpha == 0)
            {
                this.TagInfoOverlay.transform.position = uiPosition;
                this.TagNameText.text = tagName;
                this.TagTypeText.text = tagType;

                this.TagInfoOverlay.alpha = 1;
            }
            else
            {
                this.TagInfoOverlay.alpha = 0;
            }
        }

        public void ShowRecipeInfoOverlay(Vector3 uiPosition, string recipeName)
        {
            if (this.RecipeInfoOverlay.alpha == 0)
            {
                this.RecipeInfoOverlay.transform.position = uiPosition;
                this.RecipeNameText.text = recipeName;

                this.RecipeInfoOverlay.alpha = 1;
            }
            else
            {
                this.RecipeInfoOverlay.alpha = 0;
            }
        }

        /// <summary>
        /// The exact comparison with 1 matches the only visible value the Show methods set.
        /// </summary>
        public void CheckHideInfoOverlay()
        {
            if (this.TagInfoOverlay.alpha == 1)
            {
                this.TagInfoOverlay.alpha = 0;
            }

            if (this.RecipeInfoOverlay.alpha == 1)
            {
                this.RecipeInfoOverlay.alpha = 0;
            }
        }

        public override void RefreshLanguage()
        {
            base.RefreshLanguage();
        }
    }
}
