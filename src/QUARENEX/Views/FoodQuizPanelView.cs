/*
 * Runs a restaurant food quiz in which an NPC asks for a dish matching one or two tags, and the
 * player picks one of three shuffled recipes each round. Init places the UI table and NPC over
 * their map counterparts, loads the question data and starts IntroAnimation, which fades out a
 * white overlay and hands off to ShowChoiceAnimation. Each choice tap goes through
 * PlayAnswerAnimation into AnswerAnimation. That coroutine plays the serving sequence, records the
 * result, and loops back to ShowChoiceAnimation until every round in RecipeList is done.
 * FinishAnimation then calls Close, which computes the reward and passes the served recipes and
 * results to the result panel.
 */
using Melsatra;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views {
	public class FoodQuizPanelView : BasePanelView {
		/// <summary>
		/// Question data for the whole quiz. TagList drives the tag icons and tracking keys, and
		/// RecipeList holds one recipe list per round with the correct recipe at index 0.
		/// FoodQuizConfig sets the reward.
		/// </summary>
		private Services.FoodQuizQuestionData _foodQuizQuestionData;

		[SerializeField] public CanvasGroup NpcBubble;
		[SerializeField] public Text NpcNameText;
		[SerializeField] public Text NpcBubbleText;

		[SerializeField] public List<GameObject> TagContainerList;
		[SerializeField] public List<Image> TagIconList;

		[SerializeField] public CanvasGroup RecipeContainer;
		[SerializeField] public Image RecipeDish;
		[SerializeField] public Image RecipeMask;
		[SerializeField] public Image RecipeIcon;
		[SerializeField] public Image RecipeMaskOutline;

		[SerializeField] public Image RestaurantTable;
		[SerializeField] public NpcAnimator NpcAnimator;

		[SerializeField] public CanvasGroup ChoiceContainer;
		[SerializeField] public List<Image> ChoiceBackgroundList;
		[SerializeField] public List<Image> ChoiceRecipeDishList;
		[SerializeField] public List<Image> ChoiceRecipeIconList;
		[SerializeField] public List<GameObject> ChoiceCrossIconList;
		[SerializeField] public List<Image> ChoiceMaskList;
		[SerializeField] public List<Button> ChoiceInfoButtonList;

		[SerializeField] public CanvasGroup WhiteOutOverlay;

		/// <summary>
		/// Cached on first access by tag lookup; the getter expects a GameObject tagged "UICamera"
		/// with a Camera component to exist in the scene.
		/// </summary>
		private Camera _UICamera;
		public Camera UICamera {
			get {
				if (_UICamera == null) {
					_UICamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
				}

				return _UICamera;
			}
		}

		private bool _inited;
		private int _npcId;
		private int _currentChoice;
		/// <summary>
		/// True while an answer sequence runs, so further choice taps are ignored until the round
		/// ends.
		/// </summary>
		private bool _answering;
		/// <summary>
		/// Index of the current round in _foodQuizQuestionData.RecipeList.
		/// </summary>
		private int _currentIndex;
		/// <summary>
		/// The current round's recipes in displayed order; choice slot i shows element i.
		/// </summary>
		private List<Business.UserRecipe> _currentFoodQuizRecipeList = new List<Business.UserRecipe>();
		/// <summary>
		/// Together with _correctList, gets one entry per answered round in round order; both are
		/// handed to the result panel.
		/// </summary>
		private List<Business.UserRecipe> _serveRecipeList = new List<Business.UserRecipe>();
		private List<bool> _correctList = new List<bool>();

		/// <summary>
		/// Call each time the panel opens. It clears the served recipes and resets the NPC here,
		/// while IntroAnimation clears the remaining per-quiz state.
		/// </summary>
		public void Init(int npcId) {
			SoundManager.PlayMusic("BG_event");

			if (!_inited) {
				// Projects the map table from main-camera world space to viewport coordinates,
				// then back out through the UI camera, so the UI copy sits over the same screen
				// spot. The NPC chair gets the same conversion.
				Vector3 restaurantTableScreenPos = Camera.main.WorldToViewportPoint(ViewManager.MapView.RestaurantTable.transform.position);
				Vector3 restaurantTableWorldPos = UICamera.ViewportToWorldPoint(restaurantTableScreenPos);
				RestaurantTable.transform.position = restaurantTableWorldPos;

				Vector3 npcScreenPos = Camera.main.WorldToViewportPoint(ViewManager.MapView.NpcChair.transform.position);
				Vector3 npcWorldPos = UICamera.ViewportToWorldPoint(npcScreenPos);
				NpcAnimator.transform.position = npcWorldPos;

				RectTransform npcRect = NpcAnimator.GetComponent<RectTransform>();
				// After placing the NPC at the chair position, shifts it 70 units down in anchored
				// space.
				npcRect.anchoredPosition = new Vector2(npcRect.anchoredPosition.x, npcRect.anchoredPosition.y - 70f);
			}

			_npcId = npcId;
			_serveRecipeList.Clear();
			
			InitTagList();

			RestaurantTable.sprite = ViewManager.MapView.RestaurantTable.sprite;
			RestaurantTable.SetNativeSize();

			UserService.ResetNpc();
			RefreshLanguage();
			PlayIntroAnimation();
		}

		/// <summary>
		/// Fetches fresh question data on each call, so it must run before any round starts. Shows
		/// up to two tag slots: with one tag the second container is hidden, and with none both
		/// are.
		/// </summary>
		public void InitTagList() {
			_foodQuizQuestionData = UserService.GetFoodQuizQuestionData();

			for (int i = 0; i <= 1; i++) {
				if (_foodQuizQuestionData.TagList.Count > i) {
					TagContainerList[i].SetActive(true);
					TagIconList[i].sprite = ViewManager.UIAtlas.GetSprite(_foodQuizQuestionData.TagList[i].Icon);
				} else {
					TagContainerList[i].SetActive(false);
				}
			}
		}

		public void PlayIntroAnimation() {
			NpcAnimator.Init(_npcId, "Sit", true);

			NpcNameText.text = UserService.GetOtherText("NpcName", _npcId);
			NpcBubbleText.text = UserService.GetOtherText("FoodQuizQuestion", _npcId);

			StartCoroutine(IntroAnimation());
		}

		/// <summary>
		/// Uses realtime waits and SetUpdate(true) tweens, so the timing does not depend on
		/// Time.timeScale. The overlay stays opaque for 0.6 s and fades over 0.8 s; the first round
		/// starts 1 s after the fade begins.
		/// </summary>
		private IEnumerator IntroAnimation() {
			_currentChoice = 0;
			_answering = false;
			_currentIndex = 0;
			_correctList.Clear();

			ViewManager.HUDView.gameObject.SetActive(false);
			ViewManager.MapView.EnterCutsceneAnimation("FoodQuiz");
			ViewManager.MapView.UpdateMap("Restaurant");

			NpcBubble.alpha = 0f;
			RecipeContainer.alpha = 0f;
			ChoiceContainer.alpha = 0f;

			WhiteOutOverlay.alpha = 1f;
			yield return new WaitForSecondsRealtime(0.6f);
			WhiteOutOverlay.DOFade(0f, 0.8f).SetUpdate(true);

			yield return new WaitForSecondsRealtime(1f);
			StartCoroutine(ShowChoiceAnimation());
		}

		private IEnumerator ShowChoiceAnimation() {
			_currentFoodQuizRecipeList.Clear();
			// Shuffles the round's recipes by sorting on a random key per element. Display order
			// then no longer matches storage order, so correctness is checked against
			// RecipeList[_currentIndex][0] rather than a slot index.
			_currentFoodQuizRecipeList = _foodQuizQuestionData.RecipeList[_currentIndex]
				.OrderBy(x => SecureRandom.value)
				.ToList();

			// Fills exactly three slots, so each round's list needs at least three recipes; any
			// recipe shuffled past the third is not shown. Recipes with EventId > 0 get the event
			// dish.
			for (int i = 0; i < 3; i++) {
				ChoiceInfoButtonList[i].gameObject.SetActive(true);

				ChoiceBackgroundList[i].sprite = ViewManager.UIAtlas.GetSprite("button_white");
				ChoiceRecipeIconList[i].sprite = ViewManager.GetRecipeSprite(_currentFoodQuizRecipeList[i].Recipe.Icon);
				ChoiceRecipeIconList[i].SetNativeSize();

				ViewManager.UpdateRecipeIconPosition(ChoiceRecipeIconList[i]);
				ChoiceRecipeDishList[i].sprite = _currentFoodQuizRecipeList[i].Recipe.EventId > 0 ? ViewManager.UIAtlas.GetSprite("dish_event") : ViewManager.UIAtlas.GetSprite("dish_1");

				ChoiceCrossIconList[i].SetActive(false);
				ChoiceMaskList[i].gameObject.SetActive(false);
			}

			SoundManager.Play("SFX_speech_bubble");
			NpcBubble.DOFade(1f, 0.3f);
			ChoiceContainer.DOFade(1f, 0.3f);
			yield break;
		}

		/// <summary>
		/// Shows the name of the recipe currently in this slot, looked up through the shuffled list
		/// rather than the stored order.
		/// </summary>
		public void OnChoice1InfoButtonClick() {
			SoundManager.PlayButtonGeneral();
			ViewManager.GameOverlayView.ShowRecipeInfoOverlay(ChoiceInfoButtonList[0].transform.position,
				UserService.GetRecipeText("Name", _currentFoodQuizRecipeList[0].Recipe.RecipeId));
		}

		public void OnChoice2InfoButtonClick() {
			SoundManager.PlayButtonGeneral();
			ViewManager.GameOverlayView.ShowRecipeInfoOverlay(ChoiceInfoButtonList[1].transform.position,
				UserService.GetRecipeText("Name", _currentFoodQuizRecipeList[1].Recipe.RecipeId));
		}

		public void OnChoice3InfoButtonClick() {
			SoundManager.PlayButtonGeneral();
			ViewManager.GameOverlayView.ShowRecipeInfoOverlay(ChoiceInfoButtonList[2].transform.position,
				UserService.GetRecipeText("Name", _currentFoodQuizRecipeList[2].Recipe.RecipeId));
		}

		/// <summary>
		/// Ignores the tap unless the NPC bubble is fully opaque. That holds only after a round's
		/// choices have faded in and before an answer fades the bubble out.
		/// </summary>
		public void OnTag1ButtonClick() {
			if (NpcBubble.alpha != 1f) {
				return;
			}

			SoundManager.PlayButtonGeneral();
			ViewManager.GameOverlayView.ShowTagInfoOverlay(TagIconList[0].transform.position,
				UserService.GetOtherText("TagName", _foodQuizQuestionData.TagList[0].TagId),
				UserService.GetUIText(_foodQuizQuestionData.TagList[0].TagType + "Text")
			);
		}

		public void OnTag2ButtonClick() {
			if (NpcBubble.alpha != 1f) {
				return;
			}

			SoundManager.PlayButtonGeneral();
			ViewManager.GameOverlayView.ShowTagInfoOverlay(TagIconList[1].transform.position,
				UserService.GetOtherText("TagName", _foodQuizQuestionData.TagList[1].TagId),
				UserService.GetUIText(_foodQuizQuestionData.TagList[1].TagType + "Text")
			);
		}

		/// <summary>
		/// The lift-and-drop bounce plays on every tap, but PlayAnswerAnimation accepts only the
		/// first tap of a round.
		/// </summary>
		public void OnChoice1ButtonClick() {
			SoundManager.PlayButtonGeneral();
			ChoiceBackgroundList[0].GetComponent<RectTransform>()
				.DOAnchorPosY(45f, 0.2f).SetEase(Ease.OutQuad).OnComplete(() => {
					ChoiceBackgroundList[0].GetComponent<RectTransform>()
						.DOAnchorPosY(33f, 0.2f).SetEase(Ease.InQuad);
				});

			PlayAnswerAnimation(0);
		}

		public void OnChoice2ButtonClick() {
			SoundManager.PlayButtonGeneral();
			ChoiceBackgroundList[1].GetComponent<RectTransform>()
				.DOAnchorPosY(45f, 0.2f).SetEase(Ease.OutQuad).OnComplete(() => {
					ChoiceBackgroundList[1].GetComponent<RectTransform>()
						.DOAnchorPosY(33f, 0.2f).SetEase(Ease.InQuad);
				});

			PlayAnswerAnimation(1);
		}

		public void OnChoice3ButtonClick() {
			SoundManager.PlayButtonGeneral();
			ChoiceBackgroundList[2].GetComponent<RectTransform>()
				.DOAnchorPosY(45f, 0.2f).SetEase(Ease.OutQuad).OnComplete(() => {
					ChoiceBackgroundList[2].GetComponent<RectTransform>()
						.DOAnchorPosY(33f, 0.2f).SetEase(Ease.InQuad);
				});

			PlayAnswerAnimation(2);
		}

		/// <summary>
		/// _answering stays true until AnswerAnimation finishes the whole round, so taps during the
		/// sequence are dropped.
		/// </summary>
		private void PlayAnswerAnimation(int choice) {
			if (_answering) {
				return;
			}
			_answering = true;
			_currentChoice = choice;
			StartCoroutine(AnswerAnimation());
		}

		private IEnumerator AnswerAnimation() {
			// Compares the Recipe of the chosen slot with the Recipe stored at index 0 of this
			// round.
			bool correct = (_currentFoodQuizRecipeList[_currentChoice].Recipe == _foodQuizQuestionData.RecipeList[_currentIndex][0].Recipe);
			if (correct) {
				// The tracking key joins both tag ids and the chosen recipe id with underscores.
				UserService.TrackStats("foodquiz_correct", 
					_foodQuizQuestionData.TagList[0].TagId + "_" + 
					_foodQuizQuestionData.TagList[1].TagId + "_" + 
					_currentFoodQuizRecipeList[_currentChoice].RecipeId, "", "");
			} else {
				UserService.TrackStats("foodquiz_wrong", 
					_foodQuizQuestionData.TagList[0].TagId + "_" + 
					_foodQuizQuestionData.TagList[1].TagId + "_" + 
					_currentFoodQuizRecipeList[_currentChoice].RecipeId, "", "");
			}

			// Hides the info buttons and covers every unchosen slot with a 60% black mask, while
			// the chosen slot's mask stays fully transparent.
			for (int i = 0; i < 3; i++) {
				ChoiceInfoButtonList[i].gameObject.SetActive(false);
				ChoiceMaskList[i].gameObject.SetActive(true);

				if (_currentChoice == i) {
					ChoiceMaskList[i].color = new Color(0f, 0f, 0f, 0f);
				} else {
					ChoiceMaskList[i].color = new Color(0f, 0f, 0f, 0.6f);
				}
			}

			NpcBubble.DOFade(0f, 0.3f);
			yield return new WaitForSecondsRealtime(0.8f);

			// Shows the chosen recipe on the table with the mask sprite cleared and the outline
			// hidden. From(true) slides the container from an offset of (0, 15) relative to its
			// place back into position.
			RecipeMask.gameObject.SetActive(true);
			RecipeMask.sprite = null;
			RecipeIcon.sprite = ViewManager.GetRecipeSprite(_currentFoodQuizRecipeList[_currentChoice].Recipe.Icon);
			RecipeIcon.SetNativeSize();

			RecipeMaskOutline.gameObject.SetActive(false);
			ViewManager.UpdateRecipeIconPosition(RecipeIcon, RecipeMaskOutline);

			RecipeDish.sprite = _currentFoodQuizRecipeList[_currentChoice].Recipe.EventId > 0 ? ViewManager.UIAtlas.GetSprite("dish_event") : ViewManager.UIAtlas.GetSprite("dish_1");
			RecipeContainer.alpha = 0f;
			RecipeContainer.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0f, 15f), 0.2f).SetEase(Ease.Linear).From(true).SetUpdate(true);
			RecipeContainer.DOFade(1f, 0.25f).SetEase(Ease.OutQuad).SetUpdate(true);

			yield return new WaitForSecondsRealtime(0.5f);
			NpcAnimator.PlayAnimation("Eat");
			
			yield return new WaitForSecondsRealtime(1.5f);
			// Swaps in mask1, then mask2, each with its matching outline, then hides the mask, one
			// second per step.
			for (int i = 0; i < 3; i++) {
				if (i == 0) {
					RecipeMask.sprite = ViewManager.UIAtlas.GetSprite("mask1");
					RecipeMaskOutline.gameObject.SetActive(true);
					RecipeMaskOutline.sprite = ViewManager.UIAtlas.GetSprite("mask1_outline");
				} else if (i == 1) {
					RecipeMask.sprite = ViewManager.UIAtlas.GetSprite("mask2");
					RecipeMaskOutline.sprite = ViewManager.UIAtlas.GetSprite("mask2_outline");
				} else if (i == 2) {
					RecipeMask.gameObject.SetActive(false);
				}
				yield return new WaitForSecondsRealtime(1f);
			}

			RecipeContainer.DOFade(0f, 0.3f).SetUpdate(true);

			NpcAnimator.PlayAnimation("Idle");
			yield return new WaitForSecondsRealtime(1f);

			// A correct answer plays FinishGreat. Otherwise a cross appears on the chosen slot and
			// the sequence pauses one extra second.
			if (correct) {
				NpcAnimator.PlayAnimation("FinishGreat");
			} else {
				ChoiceCrossIconList[_currentChoice].SetActive(_currentFoodQuizRecipeList[_currentChoice].Recipe != _foodQuizQuestionData.RecipeList[_currentIndex][0].Recipe);
				yield return new WaitForSecondsRealtime(1f);
			}

			// Blinks the correct slot's background between select and white, ending on select,
			// about 1 s in total.
			for (int i = 0; i < 3; i++) {
				if (_currentFoodQuizRecipeList[i].Recipe == _foodQuizQuestionData.RecipeList[_currentIndex][0].Recipe) {
					ChoiceMaskList[i].color = new Color(0f, 0f, 0f, 0f);
					ChoiceBackgroundList[i].sprite = ViewManager.UIAtlas.GetSprite("button_select");

					yield return new WaitForSecondsRealtime(0.25f);
					ChoiceBackgroundList[i].sprite = ViewManager.UIAtlas.GetSprite("button_white");

					yield return new WaitForSecondsRealtime(0.25f);
					ChoiceBackgroundList[i].sprite = ViewManager.UIAtlas.GetSprite("button_select");

					yield return new WaitForSecondsRealtime(0.25f);
					ChoiceBackgroundList[i].sprite = ViewManager.UIAtlas.GetSprite("button_white");

					yield return new WaitForSecondsRealtime(0.25f);
					ChoiceBackgroundList[i].sprite = ViewManager.UIAtlas.GetSprite("button_select");
				}
			}

			yield return new WaitForSecondsRealtime(1.5f);
			NpcAnimator.PlayAnimation("Idle");

			ChoiceContainer.DOFade(0f, 0.2f);
			yield return new WaitForSecondsRealtime(0.2f);

			// Records the round before advancing, which keeps _serveRecipeList and _correctList
			// aligned with round order.
			_serveRecipeList.Add(_currentFoodQuizRecipeList[_currentChoice]);
			if (_currentFoodQuizRecipeList[_currentChoice].Recipe == _foodQuizQuestionData.RecipeList[_currentIndex][0].Recipe) {
				_correctList.Add(true);
			} else {
				_correctList.Add(false);
			}

			// _answering is cleared only here, so taps reach the next round once its choices are
			// set up.
			_answering = false;
			_currentIndex++;
			if (_currentIndex >= _foodQuizQuestionData.RecipeList.Count) {
				Debug.Log("correct count: " + _correctList.Count(x => x == true) + "/" + _currentIndex);
				StartCoroutine(FinishAnimation());
			} else {
				StartCoroutine(ShowChoiceAnimation());
			}
		}

		/// <summary>
		/// Fades the white overlay back in before Close, so the scene switch happens behind it.
		/// </summary>
		private IEnumerator FinishAnimation() {
			WhiteOutOverlay.DOFade(1f, 0.3f).SetUpdate(true);
			yield return new WaitForSecondsRealtime(0.5f);
			
			Close();
		}

		/// <summary>
		/// Restores the HUD and map before building the reward. The result panel is shown and
		/// initialised before base.Close runs.
		/// </summary>
		public override void Close() {
			UserService.ResetNpc();
			ViewManager.HUDView.gameObject.SetActive(true);
			ViewManager.MapView.LeaveCutsceneAnimation();
			ViewManager.MapView.UpdateMap("Kitchen");

			int correctCount = _correctList.Count(x => x == true);
			// The reward is MatchTagRecord per correct round, plus BonusReward when every round is
			// correct and there is at least one. Example with 3 rounds, MatchTagRecord 10 and
			// BonusReward 50: 2 correct gives 20, and 3 correct gives 30 + 50 = 80.
			int rewardAmount = _foodQuizQuestionData.FoodQuizConfig.MatchTagRecord * correctCount;
			if (correctCount > 0 && correctCount == _foodQuizQuestionData.RecipeList.Count) {
				rewardAmount += _foodQuizQuestionData.FoodQuizConfig.BonusReward;

				UserService.UpdateWinFoodQuizCount();
				UserService.UpdateAchievementAmount("PerfectFoodQuiz");
			}

			ViewManager.FoodQuizResultPanelView.Show(true);
			ViewManager.FoodQuizResultPanelView.Init(_npcId, _foodQuizQuestionData.TagList, _serveRecipeList, _correctList, _foodQuizQuestionData.FoodQuizConfig.RewardCurrencyType, rewardAmount);
			base.Close();
		}
	}
}
