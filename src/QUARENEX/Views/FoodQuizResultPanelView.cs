/*
 * Shows the quiz outcome: the tags, each served recipe with a tick or cross, and an NPC line
 * chosen by how many rounds were right. Init fills the views and stores the reward, then
 * ResultAnimation reveals them step by step behind an input blocker and shows the confirm button
 * only at the end. OnConfirmButtonClick closes the panel and pays out the stored reward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views {
	public class FoodQuizResultPanelView : BasePanelView {
		[SerializeField] public CanvasGroup TopContainer;
		[SerializeField] public List<CanvasGroup> RecipeContainerList;
		[SerializeField] public List<Image> RecipeDishList;
		[SerializeField] public List<Image> RecipeIconList;
		[SerializeField] public List<Image> AnswerIconList;
		[SerializeField] public RectTransform NpcBubble;
		[SerializeField] public GameObject NpcBubbleArrow;
		[SerializeField] public Text NpcBubbleText;
		[SerializeField] public GameObject NpcNameFrame;
		[SerializeField] public Text NpcNameText;

		[SerializeField] public RectTransform TagBubble;
		[SerializeField] public GameObject TagContainer;
		[SerializeField] public GameObject TagBottomBubble;
		[SerializeField] public List<Image> TagIconList;

		[SerializeField] public NpcAnimator NpcAnimator;
		[SerializeField] public Button ConfirmButton;

		/// <summary>
		/// Kept from Init until the confirm button pays them out.
		/// </summary>
		private string _rewardCurrencyType;
		private int _rewardAmount;

		/// <summary>
		/// tagList needs at least two entries, since both tag icons are always filled.
		/// serveRecipeList and correctList must be index-aligned per round.
		/// </summary>
		public void Init(int npcId, List<Business.Tag> tagList, List<Business.UserRecipe> serveRecipeList, List<bool> correctList, string rewardCurrencyType, int rewardAmount) {
			ViewManager.ShowAnimatedBackground("White", 5);

			for (int i = 0; i <= 1; i++) {
				TagIconList[i].sprite = ViewManager.UIAtlas.GetSprite(tagList[i].Icon);
			}

			NpcAnimator.Init(npcId, "Idle", true);
			NpcNameText.text = UserService.GetOtherText("NpcName", npcId);

			// Picks the line for all wrong, all right, or mixed results. An empty list passes the
			// first test and gets the "none" line.
			if (correctList.Count(x => x == false) == correctList.Count) {
				NpcBubbleText.text = UserService.GetOtherText("FoodQuizCorrectNone", npcId);
			} else if (correctList.Count(x => x == true) == correctList.Count) {
				NpcBubbleText.text = UserService.GetOtherText("FoodQuizCorrectAll", npcId);
			} else {
				NpcBubbleText.text = UserService.GetOtherText("FoodQuizCorrectSome", npcId);
			}

			UpdateRecipe(serveRecipeList, correctList);

			_rewardCurrencyType = rewardCurrencyType;
			_rewardAmount = rewardAmount;

			RefreshLanguage();
			StartCoroutine(ResultAnimation());
		}

		/// <summary>
		/// Fills up to three slots, using served recipe i with answer i; slots beyond the served
		/// count are hidden.
		/// </summary>
		private void UpdateRecipe(List<Business.UserRecipe> serveRecipeList, List<bool> answerList) {
			for (int i = 0; i < 3; i++) {
				if (i < serveRecipeList.Count) {
					RecipeContainerList[i].gameObject.SetActive(true);
					RecipeIconList[i].sprite = ViewManager.GetRecipeSprite(serveRecipeList[i].Recipe.Icon);
					RecipeIconList[i].SetNativeSize();

					if (answerList[i]) {
						AnswerIconList[i].sprite = ViewManager.UIAtlas.GetSprite("mc_tick");
					} else {
						AnswerIconList[i].sprite = ViewManager.UIAtlas.GetSprite("mc_cross");
					}
					AnswerIconList[i].SetNativeSize();
					AnswerIconList[i].gameObject.SetActive(true);

					ViewManager.UpdateRecipeIconPosition(RecipeIconList[i]);
				} else {
					RecipeContainerList[i].gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// The blocker stays up for the whole sequence. Every element is hidden first and then
		/// revealed in timed steps with realtime waits.
		/// </summary>
		private IEnumerator ResultAnimation() {
			ViewManager.GameOverlayView.ShowBlocker();

			TopContainer.alpha = 0f;

			foreach (Image icon in AnswerIconList) {
				icon.color = new Color(1f, 1f, 1f, 0f);
			}

			NpcAnimator.gameObject.SetActive(false);
			TagBubble.gameObject.SetActive(false);
			TagBottomBubble.SetActive(false);
			NpcBubble.gameObject.SetActive(false);
			NpcBubbleArrow.SetActive(false);
			NpcNameFrame.SetActive(false);
			NpcBubbleText.gameObject.SetActive(false);
			ConfirmButton.gameObject.SetActive(false);
			yield return new WaitForSecondsRealtime(0.1f);

			NpcAnimator.gameObject.SetActive(true);
			RectTransform npcRect = NpcAnimator.GetComponent<RectTransform>();
			// Starts the NPC 250 units to the right and slides it to x = 0 over 0.25 s.
			npcRect.anchoredPosition = new Vector2(250f, npcRect.anchoredPosition.y);
			npcRect.DOAnchorPosX(0f, 0.25f);

			yield return new WaitForSecondsRealtime(1.2f);
			TagBottomBubble.SetActive(true);

			yield return new WaitForSecondsRealtime(0.5f);
			SoundManager.Play("SFX_speech_bubble");
			// The tag bubble starts 100 wide and grows to 256 × 136 with an OutBack overshoot.
			TagBubble.SetWidth(100f);
			TagBubble.DOSizeDelta(new Vector2(256f, 136f), 0.4f).SetEase(Ease.OutBack, 1f);
			TagBubble.gameObject.SetActive(true);
			TopContainer.DOFade(1f, 0.1f);

			yield return new WaitForSecondsRealtime(0.5f);
			yield return new WaitForSecondsRealtime(1f);
			// Fades in the answer icons one active slot at a time, 0.8 s apart; hidden slots add
			// no delay.
			for (int i = 0; i < 3; i++) {
				if (RecipeContainerList[i].gameObject.activeSelf) {
					if (AnswerIconList[i].gameObject.activeSelf) {
						AnswerIconList[i].DOFade(1f, 0.1f);
						AnswerIconList[i].transform.localScale = Vector3.one * 0.9f;
						AnswerIconList[i].transform.DOScale(1f, 0.1f).SetEase(Ease.OutBack, 10f);
					}
					yield return new WaitForSecondsRealtime(0.8f);
				}
			}

			yield return new WaitForSecondsRealtime(1f);
			NpcBubbleArrow.SetActive(true);
			SoundManager.Play("SFX_speech_bubble");
			NpcBubble.SetWidth(160f);
			NpcBubble.DOSizeDelta(new Vector2(310f, 134f), 0.4f).SetEase(Ease.OutBack, 1f);
			NpcBubble.gameObject.SetActive(true);
			

			yield return new WaitForSecondsRealtime(0.5f);
			NpcNameFrame.gameObject.SetActive(true);
			NpcBubbleText.gameObject.SetActive(true);

			yield return new WaitForSecondsRealtime(1.5f);
			ConfirmButton.gameObject.SetActive(true);

			// Removing the overlay here is what makes the confirm button tappable.
			ViewManager.GameOverlayView.HideOverlay();
		}

		public void OnConfirmButtonClick() {
			SoundManager.PlayButtonGeneral();
			ViewManager.HideAnimatedBackground();
			Close();

			// Currency is earned, and the earn panel shown, only when the amount is positive.
			if (_rewardAmount > 0) {
				UserService.EarnCurrency(_rewardCurrencyType, _rewardAmount);
				ViewManager.EarnPanelView.Show(true);
				ViewManager.EarnPanelView.Init(_rewardCurrencyType, _rewardAmount);
			}

			ViewManager.ResumeMapMusic();
		}
	}
}
