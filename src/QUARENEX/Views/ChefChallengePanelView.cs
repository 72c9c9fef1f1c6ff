/*
 * Runs the chef-challenge screen for the next diner level. Init builds a cell per user challenge
 * entry on first call only, rebuilds the reward list each time, sets the title and close button,
 * then starts UpdateAnimation. When Init receives the entries just completed, those cells play
 * their completion animation; if the whole challenge can then be completed, or already can on
 * opening, CompleteAnimation plays a banner sequence that ends with the complete button, which
 * leads to the kitchen transition. The overlay blocker is up during these sequences and hidden at
 * their end. Close clears each cell's subscriptions so the next Init's Resubscribe starts fresh.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Linq.Expressions;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using QUARENEX.Business;

namespace QUARENEX.Views
{
	public class ChefChallengePanelView : BasePanelView
	{
		public Text ChefChallengeTitleText;
		public LayoutGroup ElementGrid;
		public GameObject ElementPrefab;
		public GameObject ChallengeRewardContainer;
		public GameObject ChallengeRewardContent;
		public Text ChallengeRewardText;
		public LayoutGroup RewardElementGrid;
		public GameObject RewardElementPrefab;
		public Button CloseButton;

		public CanvasGroup CompleteContainer;
		public Image RotateBg;
		public RectTransform CompleteBanner;
		public Text CompleteBannerText;
		public CanvasGroup DinerLevelIcon;
		public Text DinerLevelText;
		public Button CompleteButton;

		/// <summary>
		/// Filled on the first Init and kept for the panel's life; later Inits only resubscribe
		/// these cells.
		/// </summary>
		List<ChefChallengeElementView> _elementList = new List<ChefChallengeElementView>();
		/// <summary>
		/// Rebuilt on every Init after the old entries are disposed and their objects destroyed.
		/// </summary>
		List<RewardElementView> _rewardElementList = new List<RewardElementView>();
		UserData _userData;
		/// <summary>
		/// Set on the first Init; guards the one-time cell creation and the _userData capture.
		/// </summary>
		bool _inited;
		/// <summary>
		/// Entries to animate as newly completed; null means nothing to animate.
		/// </summary>
		List<UserChefChallengeRecipe> _targetUserChefChallengeRecipeList;

		public void Init(List<UserChefChallengeRecipe> targetUserChefChallengeRecipeList = null)
		{
			ViewManager.ShowAnimatedBackground("Blue", 5);

			if (!_inited)
			{
				_userData = UserService.UserData;
				_inited = true;
				_elementList = UserService.UserChefChallengeRecipeList.Select(x => CreateElementView(x)).ToList();
			}
			else 
			{
				foreach (var element in _elementList)
				{
					element.Resubscribe();
				}
			}

			_targetUserChefChallengeRecipeList = targetUserChefChallengeRecipeList;
			
			// Reset reward views
			foreach (var rewardElement in _rewardElementList)
			{
				rewardElement.Dispose();
				Destroy(rewardElement.gameObject);
			}
			// Rewards come from the next diner level's reward group, looked up fresh on each
			// opening.
			_rewardElementList = UserService.GetRewardList(UserService.UserData.NextDinerLevel.RewardGroup)
				.Select(x => CreateRewardElementView(x)).ToList();
			
			ChefChallengeTitleText.text = UserService.GetOtherText("ChefChallengeTitle", _userData.NextDinerLevel.Level);
			
			RefreshLanguage();
			
			if (!UserService.IsTutorialStarted("FinishDialog") && !UserService.IsTutorialFinished("FinishDialog"))
			{
				UserService.CheckStartTutorial("FinishDialog");
			}
			
			// While the challenge can be completed the close button is hidden and the complete
			// container is left for CompleteAnimation to set up; otherwise the container is turned
			// off.
			if (!UserService.CanCompleteChefChallenge())
			{
				CompleteContainer.gameObject.SetActive(false);
			}
			CloseButton.gameObject.SetActive(!UserService.CanCompleteChefChallenge());

			StartCoroutine(UpdateAnimation());
		}

		IEnumerator UpdateAnimation()
		{
			// With targets: matching cells animate together, then after 1 s either wait 1.5 s more
			// (2.5 s total) and start CompleteAnimation, or wait 0.5 s more (1.5 s total), hide
			// the overlay and save if flagged.
			if (_targetUserChefChallengeRecipeList != null)
			{
				ViewManager.GameOverlayView.ShowBlocker();

				foreach (var targetUserChefChallengeRecipe in _targetUserChefChallengeRecipeList)
				{
					// Matching is by reference, so targets must be the same objects held by the
					// cells; targets with no matching cell are skipped.
					var elementView = _elementList.FirstOrDefault(x => x.UserChefChallengeRecipe == targetUserChefChallengeRecipe);
					if (elementView != null)
					{
						elementView.PlayCompleteAnimation();
					}
				}
				
				yield return new WaitForSecondsRealtime(1f);
				
				if (UserService.CanCompleteChefChallenge())
				{
					yield return new WaitForSecondsRealtime(1.5f);
					StartCoroutine(CompleteAnimation());
				}
				else 
				{
					yield return new WaitForSecondsRealtime(0.5f);
					ViewManager.GameOverlayView.HideOverlay();

					if (UserService.UserData.NeedFacebookSave)
					{
						UserService.DoFacebookSave();
					}
				}
			}
			else if (UserService.CanCompleteChefChallenge())
			{
				ViewManager.GameOverlayView.ShowBlocker();

				yield return new WaitForSecondsRealtime(1f);
				StartCoroutine(CompleteAnimation());
			}
		}
		
		/// <summary>
		/// Timeline from start: 0 s the container fades in over 0.3 s; 0.5 s sound plays and the
		/// banner grows from width 200 to 560x114; 1.1 s banner text shows, background fades to 30%
		/// alpha, level icon fades in; 2.6 s complete button shows, save runs if flagged and the
		/// overlay is hidden.
		/// </summary>
		IEnumerator CompleteAnimation()
		{
			ViewManager.GameOverlayView.ShowBlocker();
			
			CompleteContainer.gameObject.SetActive(true);
			CompleteContainer.alpha = 0;
			CompleteBanner.SetWidth(200);
			CompleteBanner.gameObject.SetActive(false);
			CompleteBannerText.gameObject.SetActive(false);
			RotateBg.color = new Color(1, 1, 1, 0);
			DinerLevelIcon.alpha = 0;
			// Shows the DinerLevel value as it is when the sequence starts.
			DinerLevelText.text = UserService.UserData.DinerLevel.ToString();
			CompleteButton.gameObject.SetActive(false);
			CompleteContainer.DOFade(1, 0.3f);
			
			yield return new WaitForSecondsRealtime(0.5f);
			
			SoundManager.Play("SFX_reward");
			CompleteBanner.gameObject.SetActive(true);
			CompleteBanner.DOSizeDelta(new Vector2(560, 114), 0.6f).SetEase(Ease.OutBack, 1.5f);
			
			yield return new WaitForSecondsRealtime(0.6f);
			
			CompleteBannerText.gameObject.SetActive(true);
			RotateBg.DOFade(0.3f, 0.3f);
			DinerLevelIcon.DOFade(1, 0.3f);
			
			yield return new WaitForSecondsRealtime(1.5f);
			CompleteButton.gameObject.SetActive(true);

			if (UserService.UserData.NeedFacebookSave)
			{
				UserService.DoFacebookSave();
			}
			
			ViewManager.GameOverlayView.HideOverlay();
		}

		/// <summary>
		/// Instantiates under the grid and initializes in one step; the prefab must carry a
		/// ChefChallengeElementView.
		/// </summary>
		public ChefChallengeElementView CreateElementView(UserChefChallengeRecipe userChefChallengeRecipe)
		{
			var elementObject = Instantiate(ElementPrefab, ElementGrid.transform);
			var elementView = elementObject.GetComponent<ChefChallengeElementView>();
			elementView.Init(userChefChallengeRecipe);
			return elementView;
		}
		
		public RewardElementView CreateRewardElementView(Reward reward)
		{
			var rewardElementObject = Instantiate(RewardElementPrefab, RewardElementGrid.transform);
			var rewardElementView = rewardElementObject.GetComponent<RewardElementView>();
			rewardElementView.Init(reward);
			return rewardElementView;
		}
		
		/// <summary>
		/// Subscriptions are cleared here so Init's Resubscribe can add them back without stacking.
		/// </summary>
		public override void Close()
		{
			foreach (var elementView in _elementList)
			{
				elementView.ClearDisposables();
			}

			ViewManager.HideAnimatedBackground();

			base.Close();
		}

		public override void OnCloseButtonClick()
		{
			base.OnCloseButtonClick();
			ViewManager.HideAnimatedBackground();
		}

		public void OnChallengeBubbleButtonClick()
		{
			if (UserService.CanCompleteChefChallenge())
			{
				return;
			}

			SoundManager.PlayButtonGeneral();

			// The bubble text is formatted with the next diner level and shown with that level's
			// NPC id.
			var text = UserService.GetOtherText("ChefChallengeIntroBubble", _userData.NextDinerLevel.Level);
			ViewManager.ChefChallengeBubbleView.Show(true);
			ViewManager.ChefChallengeBubbleView.Init(text, _userData.NextDinerLevel.ChefChallengeBubbleNpcId);
		}
		
		public void OnChallengeRewardButtonClick()
		{
			if (UserService.CanCompleteChefChallenge())
			{
				return;
			}

			SoundManager.PlayButtonGeneral();

			StartCoroutine(ShowRewardAnimation());
		}	
		
		public void OnCompleteButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			// The work runs as the callback of the scene-switch overlay: the panel closes and the
			// transition overlay opens.
			ViewManager.GameOverlayView.ShowSwitchSceneOverlay(() => 
			                                                   {
				Close();
				ViewManager.ChefChallengeTransitionOverlayView.Show(true);
				ViewManager.ChefChallengeTransitionOverlayView.Init();
			}, "Kitchen");
		}			

		/// <summary>
		/// Pops from 0.95 to 0.98 scale in 0.2 s with OutBack, then settles to 1 in 0.1 s;
		/// SetUpdate(true) makes the tweens ignore Time.timeScale, like the realtime wait.
		/// </summary>
		IEnumerator ShowRewardAnimation()
		{
			float duration = 0.2f;
			ChallengeRewardContainer.SetActive(true);
			ChallengeRewardContent.transform.localScale = Vector3.one * 0.95f;
			ChallengeRewardContent.transform.DOScale(Vector3.one * 0.98f, duration).SetEase(Ease.OutBack, 5).SetUpdate(true);
			yield return new WaitForSecondsRealtime(duration);
			ChallengeRewardContent.transform.DOScale(Vector3.one, duration / 2).SetEase(Ease.OutQuad).SetUpdate(true);
		}
		
		public void OnCloseChallengeRewardButtonClick()
		{
			SoundManager.PlayButtonClose();
			ChallengeRewardContainer.SetActive(false);
		}
		
		public override void RefreshLanguage()
		{
			// Cells refresh before the base panel.
			foreach (var element in _elementList)
			{
				element.RefreshLanguage();
			}

			base.RefreshLanguage();
		}
	}
}
