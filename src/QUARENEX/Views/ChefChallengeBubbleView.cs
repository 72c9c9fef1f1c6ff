/*
 * Shows an NPC speech bubble before the chef challenge. Init records the bubble as shown, turns on
 * the blocker and starts the TextAnimation coroutine. After StartDelay, the coroutine fades and
 * scales the bubble in, then either types the dialog or sets it at once. A tap before continuing
 * is enabled shows the whole text. Once enabled, half a second after the text is done, a tap
 * closes the bubble and opens the chef challenge panel behind a blackout if that panel isn't open.
 * The entry waits and bubble tweens ignore time scale.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
	public class ChefChallengeBubbleView : BasePanelView
	{
		private Camera _UICamera = null;
		
		public GameObject PreStartBlocker;
		public CanvasGroup NpcBubble;
		public Text NpcNameText;
		public Text NpcBubbleText;
		public Image NextSprite;
		public NpcAnimator NpcAnimator;

		private int _npcId;
		public float StartDelay = 0f;
		public bool AnimateBubbleText = true;

		private string _dialogText = string.Empty;
		private string _tweenerText = string.Empty;
		private bool _enableContinue = false;
		private Tweener _textTweener;

		public Camera UICamera
		{
			get
			{
				// Found by tag on first use, then cached.
				if (_UICamera == null)
				{
					_UICamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
				}

				return _UICamera;
			}
		}

		public void Init(string dialogText, int npcId)
		{
			UserService.UpdateChefChallengeBubbleShown();
			
			if (PreStartBlocker != null)
			{
				PreStartBlocker.gameObject.SetActive(true);
			}
			
			_dialogText = dialogText;
			_npcId = npcId;
			_enableContinue =  false;
			
			if (NpcBubble != null)
			{
				NpcAnimator.Init(_npcId, "Idle", true, true);
				NpcBubble.alpha = 0;
				NpcBubbleText.text = string.Empty;
				NextSprite.gameObject.SetActive(false);
			}
			
			StartCoroutine(TextAnimation());
		}

		public IEnumerator TextAnimation()
		{
			// The blocker stays on through this delay and is turned off right after it.
			yield return new WaitForSecondsRealtime(StartDelay);

			if (PreStartBlocker != null)
			{
				PreStartBlocker.gameObject.SetActive(false);
			}
			
			if (NpcBubble != null && NpcAnimator != null)
			{
				NpcAnimator.gameObject.SetActive(true);
				SoundManager.Play("SFX_speech_bubble");
				NpcBubble.transform.localScale = Vector3.one * .8f;
				NpcBubble.transform.DOScale(1, 0.4f).SetEase(Ease.OutBack).SetUpdate(true);
				NpcBubble.DOFade(1, 0.4f).SetEase(Ease.OutBack).SetUpdate(true);
 
				if (NpcNameText != null)
				{
					NpcNameText.text = UserService.GetOtherText("NpcName", _npcId);
				}
				
				yield return new WaitForSecondsRealtime(.4f);
				
				NpcAnimator.PlayAnimation("Talk");
				
				if (AnimateBubbleText)
				{
					_tweenerText = ViewManager.GetTweenerText(NpcBubbleText, _dialogText);
					// Typing takes one second per 40 characters, so a 120-character line types in
					// 3 seconds.
					float textAniminDuration = _dialogText.Length/40f;
					_enableContinue = false;

					NpcBubbleText.text = string.Empty;
					_textTweener = NpcBubbleText.DOText(_tweenerText, textAniminDuration).SetEase(Ease.Linear).OnComplete(() =>
					{
						Invoke("EnableContinue",0.5f);
					});
				}
				else
				{
					NpcBubbleText.text = _dialogText;
					_tweenerText = _dialogText;
					Invoke("EnableContinue",0.5f);
				}
				
				// The next arrow appears 0.5 s after typing starts, not after it ends.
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
			if (!_enableContinue)
			{
				if (_textTweener != null)
				{
					_textTweener.Complete();
				}
				// Setting the full text here covers both the typed and the instant paths.
				NpcBubbleText.text = _tweenerText;
			}
			else if (_enableContinue)
			{
				SoundManager.PlayButtonGeneral();
				Close();
				if (!ViewManager.ChefChallengePanelView.gameObject.activeSelf)
				{
					ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
					{
						ViewManager.ChefChallengePanelView.Show();
						ViewManager.ChefChallengePanelView.Init(null);
					});
				}
			}
		}
	}
}
