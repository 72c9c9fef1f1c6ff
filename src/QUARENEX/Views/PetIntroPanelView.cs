/*
 * Plays a short scripted scene in which a sad pet walks in and the player answers speech-bubble
 * prompts until the pet has been fed and petted, then hands off to the rate-us panel. Init grants
 * and assigns a fixed pet customization, sets step 1 and starts PopChoiceAnimation.
 * PopChoiceAnimation shows the bubble for _currentBubbleText and then reveals the buttons matching
 * _currentStep. Each button handler sets a reply key and starts PopTextAnimation, which plays the
 * reply, sets the following step and key, and restarts PopChoiceAnimation. The two fields
 * _currentStep and _currentBubbleText carry the scene's state between these coroutines.
 */
using DG.Tweening;
using QUARENEX.Business;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
	public class PetIntroPanelView : BasePanelView
	{
		/// <summary>
		/// Spot whose CustomizationId picks the pet skin passed to PetAnimator.Init; it is read
		/// once in Init.
		/// </summary>
		private UserCustomizationSpot _kitchenPet;

		public RectTransform PetRect;
		public PetAnimator PetAnimator;
		public Image PetHand;
		public CanvasGroup TopBubble;
		public Text TopBubbleText;
		public Button FeedButton;
		public Button RejectButton;
		public Button MustFeedButton;
		public Button MustPetButton;

		/// <summary>
		/// Keys looked up through UserService.GetUIText; PopTextAnimation also switches on them, so
		/// they double as the scene's state labels.
		/// </summary>
		private const string PetStep1BubbleText = "PetStep1BubbleText";
		private const string PetStep1YesBubbleText = "PetStep1YesBubbleText";
		private const string PetStep1NoBubbleText = "PetStep1NoBubbleText";
		private const string PetStep2BubbleText = "PetStep2BubbleText";
		private const string PetStep2YesBubbleText = "PetStep2YesBubbleText";
		private const string PetStep3BubbleText = "PetStep3BubbleText";
		private const string PetStep3YesBubbleText = "PetStep3YesBubbleText";
		private const string PetFinishBubbleText = "PetFinishBubbleText";

		/// <summary>
		/// Key of the text the next bubble shows; it also selects the branch taken in
		/// PopTextAnimation.
		/// </summary>
		private string _currentBubbleText;
		/// <summary>
		/// Step 1 shows feed and reject, step 2 shows must-feed, step 3 shows must-pet, and step 4
		/// ends the scene; PopChoiceAnimation reads it only after the text has finished typing.
		/// </summary>
		private int _currentStep;

		public void Init()
		{
			SoundManager.PlayMusic("BG_kitchen");

			var userCustomization = UserService.GetUserCustomization(1701);
			// The pet item is unlocked before it is assigned, and both happen before the
			// KitchenPet spot is read below.
			UserService.UnlockUserCustomization(userCustomization, true);
			UserService.AssignUserCustomization(userCustomization);

			UserService.ResetPetWaitTime();

			_kitchenPet = UserService.GetUserCustomizationSpot("KitchenPet");
			PetAnimator.Init(_kitchenPet.CustomizationId, "SadWalk", true);

			PetHand.gameObject.SetActive(false);

			ViewManager.ShowAnimatedBackground("Yellow", 6);
			RefreshLanguage();
			_currentStep = 1;
			_currentBubbleText = PetStep1BubbleText;
			// The coroutine runs ResetBubble and then waits 0.5 s, so the hide a few lines below
			// takes effect before its activeSelf check, and the pet walks in on this first pass.
			StartCoroutine(PopChoiceAnimation());

			PetRect.gameObject.SetActive(false);

			ResetBubble();
		}

		/// <summary>
		/// Hides the bubble and every choice button; each coroutine calls it first, so a prompt's
		/// buttons can't be pressed again while a reply plays.
		/// </summary>
		private void ResetBubble()
		{
			TopBubble.alpha = 0.0f;
			TopBubbleText.text = string.Empty;
			FeedButton.gameObject.SetActive(false);
			RejectButton.gameObject.SetActive(false);
			MustFeedButton.gameObject.SetActive(false);
			MustPetButton.gameObject.SetActive(false);
		}

		/// <summary>
		/// Shows the prompt for the current step: an optional walk-in, the bubble pop, typed text,
		/// then the step's buttons; on step 4 it ends the scene instead.
		/// </summary>
		private IEnumerator PopChoiceAnimation()
		{
			ResetBubble();
			yield return new WaitForSecondsRealtime(0.5f);
			
			// Only the first prompt finds the pet hidden; later prompts skip the walk-in and its 2
			// s of waits.
			if (!PetRect.gameObject.activeSelf)
			{
				PetRect.gameObject.SetActive(true);
				// From() makes the pet start at x = 80 and slide back to its laid-out position
				// over 1 s.
				PetRect.DOAnchorPosX(80.0f, 1).From();
				
				PetAnimator.PlayAnimation("SadWalk", true);
				yield return new WaitForSecondsRealtime(1.0f);
				
				PetAnimator.PlayAnimation("Sad", true);
				yield return new WaitForSecondsRealtime(1.0f);
			}
			
			SoundManager.Play("SFX_speech_bubble");
			// The bubble starts at 80% size and overshoots back to full size while fading in over
			// the same 0.3 s.
			TopBubble.transform.localScale = Vector3.one * 0.8f;
			TopBubble.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack, 2.0f);
			TopBubble.DOFade(1.0f, 0.3f);
			yield return new WaitForSecondsRealtime(0.3f);
			
			var tweenerText = ViewManager.GetTweenerText(TopBubbleText, UserService.GetUIText(_currentBubbleText));
			// Text types at 40 characters per second, so a 120-character line takes 3 s; the wait
			// below matches this, so the buttons appear only after the text is complete.
			var duration = tweenerText.Length / 40.0f;
			TopBubbleText.DOText(tweenerText, duration).SetEase(Ease.Linear);
			
			yield return new WaitForSecondsRealtime(duration);

			FeedButton.gameObject.SetActive(_currentStep == 1);
			RejectButton.gameObject.SetActive(_currentStep == 1);
			MustFeedButton.gameObject.SetActive(_currentStep == 2);
			MustPetButton.gameObject.SetActive(_currentStep == 3);

			// Step 4 has no buttons; after 3 s the scene overlay runs the callback that restores
			// the map background and music, opens the rate-us panel and closes this panel.
			if (_currentStep == 4)
			{
				yield return new WaitForSecondsRealtime(3);

				ViewManager.GameOverlayView.ShowSwitchSceneOverlay(new System.Action(() =>
					{
						ViewManager.HideAnimatedBackground();
						ViewManager.ResumeMapMusic();
						ViewManager.RateUsPanelView.Show(true);
						ViewManager.RateUsPanelView.Init();
						Close();
					}), "Kitchen", false);
			}
		}

		/// <summary>
		/// Plays the reply to a button press and then moves to the next prompt; the branch is
		/// chosen by the key the click handler put in _currentBubbleText, and a key outside the
		/// four cases ends here with no next prompt.
		/// </summary>
		private IEnumerator PopTextAnimation()
		{
			ResetBubble();
			yield return new WaitForSecondsRealtime(0.2f);
			
			SoundManager.Play("SFX_speech_bubble");
			TopBubble.transform.localScale = Vector3.one * 0.8f;
			TopBubble.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack, 2.0f);
			TopBubble.DOFade(1.0f, 0.3f);
			yield return new WaitForSecondsRealtime(0.3f);
			
			var tweenerText = ViewManager.GetTweenerText(TopBubbleText, UserService.GetUIText(_currentBubbleText));
			var duration = tweenerText.Length / 40.0f;
			TopBubbleText.DOText(tweenerText, duration).SetEase(Ease.Linear);

			switch (_currentBubbleText)
			{
				case PetStep1YesBubbleText:
					PetAnimator.PlayAnimation("HeartGood", false);
					PetAnimator.AppendAnimation("Idle", true);

					// The extra 3 s keeps the reply readable after typing ends, e.g. 2 s of typing
					// gives a 5 s pause.
					yield return new WaitForSecondsRealtime(duration + 3);

					// Accepting at once skips step 2 and goes straight to the petting prompt.
					_currentStep = 3;
					_currentBubbleText = PetStep3BubbleText;
					StartCoroutine(PopChoiceAnimation());
					yield break;
				case PetStep1NoBubbleText:
					yield return new WaitForSecondsRealtime(duration + 3);

					// Refusing leads to the step 2 prompt, which offers only the must-feed button.
					_currentStep = 2;
					_currentBubbleText = PetStep2BubbleText;
					StartCoroutine(PopChoiceAnimation());
					yield break;
				case PetStep2YesBubbleText:
					PetAnimator.PlayAnimation("HeartGood", false);
					PetAnimator.AppendAnimation("Idle", true);

					yield return new WaitForSecondsRealtime(duration + 3);

					_currentStep = 3;
					_currentBubbleText = PetStep3BubbleText;
					StartCoroutine(PopChoiceAnimation());
					yield break;
				case PetStep3YesBubbleText:
					// The hand is shown transparent and faded in over 0.1 s, held for 1.9 s while
					// the pet plays IdleHold, then faded out.
					PetHand.gameObject.SetActive(true);
					PetHand.color = new Color(1, 1, 1, 0.0f);
					PetHand.DOColor(new Color(1, 1, 1, 1), 0.1f);
					PetAnimator.PlayAnimation("IdleHold", true);
					yield return new WaitForSecondsRealtime(1.9f);

					PetHand.DOColor(new Color(1, 1, 1, 0.0f), 0.1f);
					PetAnimator.AppendAnimation("HeartGreat", true);

					yield return new WaitForSecondsRealtime(duration + 3.0f);

					// Leads to the finish prompt, whose step 4 branch in PopChoiceAnimation closes
					// the scene.
					_currentStep = 4;
					_currentBubbleText = PetFinishBubbleText;
					StartCoroutine(PopChoiceAnimation());
					break;
			}
		}

		/// <summary>
		/// Each handler plays the click sound, sets the reply key and starts PopTextAnimation; the
		/// step it sets is set again by PopTextAnimation before the next prompt reads it.
		/// </summary>
		public void OnFeedButtonClick()
		{
			SoundManager.PlayButtonGeneral();

			_currentStep = 3;
			_currentBubbleText = PetStep1YesBubbleText;
			StartCoroutine(PopTextAnimation());
		}

		public void OnRejectButtonClick()
		{
			SoundManager.PlayButtonGeneral();

			_currentStep = 2;
			_currentBubbleText = PetStep1NoBubbleText;
			StartCoroutine(PopTextAnimation());
		}

		public void OnMustFeedButtonClick()
		{
			SoundManager.PlayButtonGeneral();

			_currentStep = 3;
			_currentBubbleText = PetStep2YesBubbleText;
			StartCoroutine(PopTextAnimation());
		}

		public void OnMustPetButtonClick()
		{
			SoundManager.PlayButtonGeneral();

			_currentStep = 4;
			_currentBubbleText = PetStep3YesBubbleText;
			StartCoroutine(PopTextAnimation());
		}
	}
}
