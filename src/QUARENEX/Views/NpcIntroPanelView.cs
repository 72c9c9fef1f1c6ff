/*
 * Introduces an NPC. Init starts the kitchen music, makes the NPC current, sets up its animator
 * and background, and starts a timed coroutine. The coroutine slides the NPC in while it walks,
 * switches it to idle, pops a speech bubble and types the NPC's intro text. Only then does it
 * reveal the confirm button, whose click switches to the kitchen scene behind an overlay.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using QUARENEX.Business;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{	
	public class NpcIntroPanelView : BasePanelView 
	{
		/************* Inspector variables *************/
		public RectTransform NpcRect;
        public NpcAnimator NpcAnimator;

        public CanvasGroup TopBubble;
        public Text TopBubbleText;

        public Button ConfirmButton;
        public Text ConfirmButtonText;

		/************* Private variables *************/
		private int _npcId;

		public void Init(int npcId) 
		{
			SoundManager.PlayMusic("BG_kitchen");
			
			_npcId = npcId;
			UserService.ForceUpdateCurrentNpc(_npcId);

            NpcAnimator.Init(_npcId, "Walk", true);
            
			ViewManager.ShowAnimatedBackground("Yellow", 6);

			RefreshLanguage();

			StartCoroutine(PopAnimation());

			ResetBubble();
		}

		private void ResetBubble()
		{
			TopBubble.alpha = 0;
			TopBubbleText.text = string.Empty;

			NpcRect.gameObject.SetActive(false);
			ConfirmButton.gameObject.SetActive(false);
		}


		private IEnumerator PopAnimation()
		{
			ResetBubble();

			yield return new WaitForSecondsRealtime(0.1f);

			NpcRect.gameObject.SetActive(true);
			// From(true) treats 450 as a relative offset, so the NPC starts 450 units from its
			// layout x and moves back over 3 seconds.
			NpcRect.DOAnchorPosX(450, 3).From(true);

			NpcAnimator.PlayAnimation("Walk");

			// Matches the 3-second slide, so the idle pose starts when the NPC arrives.
			yield return new WaitForSecondsRealtime(3f);
			
			NpcAnimator.PlayAnimation("Idle");

			yield return new WaitForSecondsRealtime(1f);

			SoundManager.Play("SFX_speech_bubble");

			TopBubble.transform.localScale = Vector3.one * 0.8f;
			TopBubble.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack, 2f);
			TopBubble.DOFade(1, 0.3f);

			yield return new WaitForSecondsRealtime(0.3f);

			// The text key is built from the id. For example, id 3 reads "Npc3IntroBubbleText".
			string tweenerText = ViewManager.GetTweenerText(TopBubbleText, UserService.GetUIText("Npc" + _npcId + "IntroBubbleText"));
			// Typing runs at 40 characters per second. For example, 120 characters take 3 seconds.
			float duration = tweenerText.Length / 40f;
			TopBubbleText.DOText(tweenerText, duration).SetEase(Ease.Linear);
			
			// Waits for the typing plus 2 more seconds before the button appears.
			yield return new WaitForSecondsRealtime(duration + 2f);

			ConfirmButton.gameObject.SetActive(true);
			ConfirmButtonText.text = UserService.GetUIText("Npc" + _npcId + "ConfirmButtonText");
		}

		public void OnConfirmButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			// The overlay callback hides the animated background and closes this panel during the
			// switch to the Kitchen scene.
			ViewManager.GameOverlayView.ShowSwitchSceneOverlay(() => {
				ViewManager.HideAnimatedBackground();
				Close();
			}, "Kitchen", false);
		}	
	}
}
