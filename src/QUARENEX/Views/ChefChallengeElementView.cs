/*
 * Shows one chef-challenge goal as a grid cell. Init stores the user's challenge entry,
 * Resubscribe attaches a watcher on its Completed flag, and each change goes through
 * OnCompletedChanged into UpdateLayout. UpdateLayout shows either the finished look (dish icon,
 * stars, shiny frame) or a hint that depends on the goal type. PlayCompleteAnimation draws the
 * unfinished look first and swaps to the finished one at the smallest point of a shrink-and-pop.
 * Tapping the cell opens one of two detail panels, chosen by whether the entry names a recipe.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq.Expressions;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using QUARENEX.Business;
using Melsatra;

namespace QUARENEX.Views
{
	public class ChefChallengeElementView : BaseElementView
	{
		public GameObject CompleteBackground;
		public GameObject NotCompleteBackground;
		public GameObject ShinyFrame;
		public Text TopText;
		public Text TopRatingText;
		public Image RecipeDish;
		public Image RecipeIcon;
		public Image AnyIcon;
		public GameObject OneTagContainer;
		public Image OneTagIcon;
		public GameObject TwoTagContainer;
		public Image TwoTagIcon1;
		public Image TwoTagIcon2;
		public UIAnimator ShinyEffect;
		public List<Image> RatingStarList;

		/// <summary>
		/// The entry this cell shows; set by Init and read by every other member, so Init must run
		/// before Resubscribe or any layout call.
		/// </summary>
		public UserChefChallengeRecipe UserChefChallengeRecipe { get; set; }
		/// <summary>
		/// Recipe looked up in UpdateLayout, only for completed cells and
		/// SpecificDish/RandomOwnedDish goals; OnRecipeButtonClick passes on whatever was stored
		/// last.
		/// </summary>
		public UserRecipe UserRecipe { get; set; }

		public void Init(UserChefChallengeRecipe userChefChallengeRecipe)
		{
			UserChefChallengeRecipe = userChefChallengeRecipe;
			Resubscribe();
			RefreshLanguage();
		}

		public void Resubscribe()
		{
			// Entries with no ChefChallengeRecipe hide the whole cell; scale is put back to 1
			// because CompleteAnimation tweens it.
			gameObject.SetActive(UserChefChallengeRecipe.ChefChallengeRecipe != null);
			gameObject.transform.localScale = Vector3.one;

			// Each call adds another subscription handle; the panel's Close clears them before the
			// next Init calls Resubscribe again.
			AddDisposable(UserChefChallengeRecipe.Subscribe(() => UserChefChallengeRecipe.Completed, OnCompletedChanged));

			// Draws the current state at once instead of waiting for the first change.
			OnCompletedChanged();
		}

		public void PlayCompleteAnimation()
		{
			StartCoroutine(CompleteAnimation());
		}

		/// <summary>
		/// Timeline: unfinished look at 0 s, shrink to 0.8 from 0.5 s to 0.8 s, then at about 0.81
		/// s the sound plays, the finished look is drawn and the cell pops back to 1 over 0.3 s;
		/// realtime waits ignore Time.timeScale.
		/// </summary>
		IEnumerator CompleteAnimation()
		{
			UpdateLayout(true);
			yield return new WaitForSecondsRealtime(0.5f);
			gameObject.transform.DOScale(0.8f, 0.3f).SetEase(Ease.OutQuad);
			// 0.31 s lands just after the 0.3 s shrink ends, so the swap happens at the smallest
			// size.
			yield return new WaitForSecondsRealtime(0.31f);
			SoundManager.Play("SFX_level_board_item");
			UpdateLayout(false);
			// OutBack with overshoot 7 makes the return to full size overshoot before it settles.
			gameObject.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack, 7);
		}

		/// <summary>
		/// forceInitState true draws the unfinished background and the goal hint even when
		/// Completed is already true, which is the state the animation starts from.
		/// </summary>
		void UpdateLayout(bool forceInitState = false)
		{
			if (forceInitState)
			{
				CompleteBackground.SetActive(false);
				NotCompleteBackground.SetActive(true);
			}
			else
			{
				CompleteBackground.SetActive(UserChefChallengeRecipe.Completed);
				NotCompleteBackground.SetActive(!UserChefChallengeRecipe.Completed);
			}

			if (!forceInitState && UserChefChallengeRecipe.Completed)
			{
				// Completed cells drop every goal hint and show the earned dish, its shiny frame
				// and effect if shiny, and its current rating stars.
				UserRecipe = UserService.GetUserRecipe(UserChefChallengeRecipe.RecipeId);
				TopText.text = string.Empty;
				TopRatingText.gameObject.SetActive(false);
				AnyIcon.gameObject.SetActive(false);
				OneTagContainer.SetActive(false);
				TwoTagContainer.SetActive(false);
				RecipeIcon.gameObject.SetActive(true);
				RecipeIcon.sprite = ViewManager.GetRecipeSprite(UserRecipe.Recipe.Icon);
				RecipeIcon.SetNativeSize();
				ShinyFrame.SetActive(UserChefChallengeRecipe.Shiny);
				ShinyEffect.gameObject.SetActive(UserChefChallengeRecipe.Shiny);
				ViewManager.UpdateRecipeIconPosition(RecipeIcon);
				ViewManager.UpdateStarList(UserRecipe.Rating, RatingStarList);
			}
			else if (UserChefChallengeRecipe.ChefChallengeRecipe != null)
			{
				// Everything optional is hidden first so each case turns on only what it uses; an
				// unlisted type leaves just the background.
				TopText.text = string.Empty;
				TopRatingText.gameObject.SetActive(false);
				AnyIcon.gameObject.SetActive(false);
				OneTagContainer.SetActive(false);
				TwoTagContainer.SetActive(false);
				RecipeIcon.gameObject.SetActive(false);
				ShinyFrame.SetActive(false);
				ShinyEffect.gameObject.SetActive(false);

				switch (UserChefChallengeRecipe.ChefChallengeRecipe.ChefChallengeType)
				{
					case "NewDish":
					{
						TopText.text = UserService.GetUIText("NewDishText");
						var tag = UserService.GetTag(UserChefChallengeRecipe.ChefChallengeRecipe.ReferenceId);
						var tool = UserService.GetTool(UserChefChallengeRecipe.ChefChallengeRecipe.ToolType, 1);
						// A tag and a tool both found give two icons; otherwise the one that was
						// found fills the single icon.
						if (tag != null && tool != null)
						{
							TwoTagContainer.SetActive(true);
							TwoTagIcon1.sprite = ViewManager.UIAtlas.GetSprite(tag.Icon);
							TwoTagIcon2.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);
						}
						else 
						{
							OneTagContainer.SetActive(true);
							if (tag != null)
							{
								OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite(tag.Icon);
							}
							else
							{
								OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);
							}
						}
						break;
					}
					case "Dish":
					{
						TopRatingText.gameObject.SetActive(true);
						// A rating of 0 is shown as 1: Rating 0 gives "1", Rating 3 gives "3".
						if (UserChefChallengeRecipe.ChefChallengeRecipe.Rating == 0)
						{
							TopRatingText.text = "1";
						}
						else 
						{
							TopRatingText.text = UserChefChallengeRecipe.ChefChallengeRecipe.Rating.ToString();
						}
						var tag = UserService.GetTag(UserChefChallengeRecipe.ChefChallengeRecipe.ReferenceId);
						var tool = UserService.GetTool(UserChefChallengeRecipe.ChefChallengeRecipe.ToolType, 1);
						if (tag != null && tool != null)
						{
							TwoTagContainer.SetActive(true);
							TwoTagIcon1.sprite = ViewManager.UIAtlas.GetSprite(tag.Icon);
							TwoTagIcon2.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);
						}
						else
						{
							OneTagContainer.SetActive(true);
							if (tag != null)
							{
								OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite(tag.Icon);
							}
							else
							{
								OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);
							}
						}
						break;
					}
					case "ShinyDish":
					{
						TopText.text = UserService.GetUIText("ShinyDishText");
						AnyIcon.sprite = ViewManager.UIAtlas.GetSprite("challenge_icon_shiny");
						AnyIcon.SetNativeSize();
						AnyIcon.gameObject.SetActive(true);
						break;
					}
					case "MagicPowderDish":
					{
						TopRatingText.gameObject.SetActive(true);
						if (UserChefChallengeRecipe.ChefChallengeRecipe.Rating == 0)
						{
							TopRatingText.text = "1";
						}
						else 
						{
							TopRatingText.text = UserChefChallengeRecipe.ChefChallengeRecipe.Rating.ToString();
						}
						OneTagContainer.SetActive(true);
						OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_magicpowder");
						break;
					}
					// Both types name a concrete recipe, so the dish icon is shown instead of tag
					// icons.
					case "SpecificDish":
					case "RandomOwnedDish":
					{
						UserRecipe = UserService.GetUserRecipe(UserChefChallengeRecipe.RecipeId);
						TopRatingText.gameObject.SetActive(true);
						if (UserChefChallengeRecipe.ChefChallengeRecipe.Rating == 0)
						{
							TopRatingText.text = "1";
						}
						else
						{
							TopRatingText.text = UserChefChallengeRecipe.ChefChallengeRecipe.Rating.ToString();
						}
						RecipeIcon.sprite = ViewManager.GetRecipeSprite(UserRecipe.Recipe.Icon);
						RecipeIcon.SetNativeSize();
						RecipeIcon.gameObject.SetActive(true);
						ViewManager.UpdateRecipeIconPosition(RecipeIcon);
						break;
					}
				}
			}
		}
		
		public void OnCompletedChanged()
		{
			UpdateLayout();
		}

		public void OnRecipeButtonClick()
		{
			// Taps do nothing once the whole challenge can be completed.
			if (UserService.CanCompleteChefChallenge())
			{
				return;
			}

			SoundManager.PlayButtonGeneral();

			// A positive RecipeId opens the recipe detail panel with the stored UserRecipe and
			// this entry; otherwise the challenge detail panel explains the goal.
			if (UserChefChallengeRecipe.RecipeId > 0)
			{
				ViewManager.RecipeDetailPanelView.Show(true);
				ViewManager.RecipeDetailPanelView.Init(UserRecipe, false, UserChefChallengeRecipe);
			}
			else 
			{
				ViewManager.ChefChallengeRecipeDetailPanelView.Show(true);
				ViewManager.ChefChallengeRecipeDetailPanelView.Init(UserChefChallengeRecipe);
			}
		}
	}
}
