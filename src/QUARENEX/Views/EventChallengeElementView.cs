/*
 * Shows one event challenge as a card. Init stores the challenge, subscribes to its Completed flag
 * and draws the card, and each later change of that flag reruns UpdateLayout. UpdateLayout draws
 * either the finished state, with the user's recipe icon, star rating and shiny frame, or the
 * goal, whose widgets are chosen by the challenge type string. PlayUpdateAnimation first forces
 * the unfinished look and shrinks the card, then draws the real state as it springs back. A click
 * opens the recipe detail panel when the challenge names a recipe, otherwise the challenge detail
 * panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
  public class EventChallengeElementView : BaseElementView
  {
    public GameObject CompleteBackground;
    public GameObject NotCompleteBackground;
    public GameObject ShinyFrame;
    public Text TopText;
    public Text TopRatingText;
    public Text TopDishText;
    public Image RecipeDish;
    public Image RecipeIcon;
    public Image AnyIcon;
    public GameObject OneTagContainer;
    public Image OneTagIcon;
    public GameObject TwoTagContainer;
    public Image TwoTagIcon1;
    public Image TwoTagIcon2;
    public List<Image> RatingStarList;
    public UIAnimator ShinyEffect;
    public UIAnimator CompleteEffect;

    /// <summary>
    /// Guards the one-time skeleton load in Init and stays true for the life of the view.
    /// </summary>
    bool _inited = false;

    public UserEventChallengeRecipe UserEventChallengeRecipe
    {
      get;
      set;
    }

    public UserRecipe UserRecipe
    {
      get;
      set;
    }

    /// <summary>
    /// Must run before Resubscribe or either animation, since they read UserEventChallengeRecipe; a
    /// null argument hides the card and subscribes to nothing.
    /// </summary>
    public void Init(UserEventChallengeRecipe userEventChallengeRecipe)
    {
      // The complete effect skeleton is loaded only once per view, and its effect is reset on
      // every Init, so pooled or reused cards do not keep playing it.
      if (!_inited)
      {
        _inited = true;

        CompleteEffect.Init ("Animations/SkeletonData/UI/complete_effect_SkeletonData");
      }
      CompleteEffect.PlayAnimation ("None");

      UserEventChallengeRecipe = userEventChallengeRecipe;
      Resubscribe();
      RefreshLanguage();
    }

    public void Resubscribe()
    {
      // Drops the previous subscription first, so a reused card stops reacting to the Completed
      // flag of an earlier challenge.
      ClearDisposables();
      // The card is visible only when both the user challenge and its challenge definition exist.
      gameObject.SetActive (UserEventChallengeRecipe != null && UserEventChallengeRecipe.EventChallengeRecipe != null);
      if (UserEventChallengeRecipe != null)
      {
        AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserEventChallengeRecipe, () => UserEventChallengeRecipe.Completed, OnCompletedChanged));
        // Draws the current state at once instead of waiting for the first change of Completed.
        OnCompletedChanged();
      }
    }

    public void PlayUpdateAnimation()
    {
      StartCoroutine (UpdateAnimation ());
    }

    /// <summary>
    /// Realtime waits keep the sequence running when Time.timeScale is zero. The card shows the
    /// unfinished look, waits 0.5 s, shrinks to 0.8 over 0.3 s, waits 0.31 s so the shrink has
    /// ended, plays the sound, switches to the real layout and grows back to 1 with an OutBack
    /// overshoot of 7.
    /// </summary>
    IEnumerator UpdateAnimation ()
    {
      UpdateLayout (true);
      yield return new WaitForSecondsRealtime (0.5f);
      gameObject.transform.DOScale (0.8f, 0.3f).SetEase (Ease.OutQuad);
      yield return new WaitForSecondsRealtime (0.31f);
      SoundManager.Play ("SFX_level_board_item");
      UpdateLayout ();
      gameObject.transform.DOScale (1f, 0.3f).SetEase (Ease.OutBack, 7);
    }
    /// <summary>
    /// forceInitState draws the unfinished background and the goal even for a completed challenge,
    /// which lets UpdateAnimation show the change to the finished look. UserEventChallengeRecipe
    /// must not be null here.
    /// </summary>
    private void UpdateLayout(bool forceInitState = false)
    {
      if (forceInitState)
      {
        CompleteBackground.SetActive (false);
        NotCompleteBackground.SetActive (true);
      }
      else
      {
        CompleteBackground.SetActive (UserEventChallengeRecipe.Completed);
        NotCompleteBackground.SetActive (!UserEventChallengeRecipe.Completed);
      }
      // Finished branch: it needs GetUserRecipe to return a recipe for RecipeId, and it also fills
      // UserRecipe for the click handler.
      if (!forceInitState && UserEventChallengeRecipe.Completed)
      {
        UserRecipe = UserService.GetUserRecipe(UserEventChallengeRecipe.RecipeId);
        TopText.text = string.Empty;
        TopRatingText.gameObject.SetActive (false);
        AnyIcon.gameObject.SetActive (false);
        OneTagContainer.SetActive (false);
        TwoTagContainer.SetActive (false);
        RecipeIcon.gameObject.SetActive (true);
        RecipeDish.sprite = ViewManager.UIAtlas.GetSprite ("dish_1");
        RecipeIcon.sprite = ViewManager.GetRecipeSprite(UserRecipe.Recipe.Icon);
        RecipeIcon.SetNativeSize ();
        ShinyFrame.SetActive(UserEventChallengeRecipe.Shiny);
        ShinyEffect.gameObject.SetActive(UserEventChallengeRecipe.Shiny);
        ViewManager.UpdateRecipeIconPosition (RecipeIcon, null);
        ViewManager.UpdateStarList(UserRecipe.Rating, RatingStarList, false);
      }
      else if (UserEventChallengeRecipe.EventChallengeRecipe != null)
      {
        // Every goal widget is reset first, and the switch below turns on only what its type
        // needs; an unlisted type leaves an empty dish.
        TopText.text = string.Empty;
        TopRatingText.gameObject.SetActive (false);
        // Gold is set again on every redraw because the EventDish case turns both texts blue, and
        // a reused card would otherwise keep that colour.
        TopRatingText.color = new Color32 (255, 196, 77, 255);
        TopDishText.color = new Color32 (255, 196, 77, 255);
        AnyIcon.gameObject.SetActive (false);
        OneTagContainer.SetActive (false);
        TwoTagContainer.SetActive (false);
        RecipeIcon.gameObject.SetActive (false);
        RecipeDish.sprite = ViewManager.UIAtlas.GetSprite ("dish_1");
        ShinyFrame.SetActive (false);
        ShinyEffect.gameObject.SetActive (false);
        switch (UserEventChallengeRecipe.EventChallengeRecipe.ChefChallengeType) {
          case "EventRegionDish":
          case "EventIngredientDish":
            TopRatingText.gameObject.SetActive (true);
            // A rating of 0 is shown as "1", so ratings 0 and 1 display the same.
            if (UserEventChallengeRecipe.EventChallengeRecipe.Rating == 0) {
              TopRatingText.text = "1";
            } else {
              TopRatingText.text = UserEventChallengeRecipe.EventChallengeRecipe.Rating.ToString ();
            }

            Tag tag = UserService.GetTag(UserEventChallengeRecipe.TagId);
            Tool tool = UserService.GetTool (UserEventChallengeRecipe.ToolType, 1);
            // A tag and a tool together use the two-icon layout; when only one of them exists, the
            // single-icon layout shows it.
            if (tag != null && tool != null) {
              TwoTagContainer.SetActive (true);
              TwoTagIcon1.sprite = ViewManager.UIAtlas.GetSprite (tag.Icon);
              TwoTagIcon2.sprite = ViewManager.UIAtlas.GetSprite (tool.Icon);
            } else {
              OneTagContainer.SetActive (true);
              if (tag != null) {
                OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite (tag.Icon);
              } else {
                OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite (tool.Icon);
              }
            }
            break;
          case "ShinyDish":
            TopText.text = UserService.GetUIText ("ShinyDishText");
            AnyIcon.sprite = ViewManager.UIAtlas.GetSprite ("challenge_icon_shiny");
            AnyIcon.SetNativeSize ();
            AnyIcon.gameObject.SetActive (true);
            break;
          case "MagicPowderDish":
            TopRatingText.gameObject.SetActive (true);
            if (UserEventChallengeRecipe.EventChallengeRecipe.Rating == 0) {
              TopRatingText.text = "1";
            } else {
              TopRatingText.text = UserEventChallengeRecipe.EventChallengeRecipe.Rating.ToString ();
            }
            OneTagContainer.SetActive (true);
            OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite ("icon_magicpowder");
            break;
          case "EventDish":
          case "EventPoolDish":
            // Fills UserRecipe for the goal icon and for OnRecipeButtonClick.
            UserRecipe = UserService.GetUserRecipe(UserEventChallengeRecipe.RecipeId);
            TopRatingText.gameObject.SetActive (true);
            if (UserEventChallengeRecipe.EventChallengeRecipe.Rating == 0) {
              TopRatingText.text = "1";
            } else {
              TopRatingText.text = UserEventChallengeRecipe.EventChallengeRecipe.Rating.ToString ();
            }
            // EventDish differs from EventPoolDish only by the event dish sprite and the blue
            // colour of both texts.
            if (UserEventChallengeRecipe.EventChallengeRecipe.ChefChallengeType == "EventDish") {
              RecipeDish.sprite = ViewManager.UIAtlas.GetSprite ("dish_event");
              TopRatingText.color = new Color32 (86, 222, 244, 255);
              TopDishText.color = new Color32 (86, 222, 244, 255);
            }
            RecipeIcon.sprite = ViewManager.GetRecipeSprite(UserRecipe.Recipe.Icon);
            RecipeIcon.SetNativeSize ();
            RecipeIcon.gameObject.SetActive (true);
            ViewManager.UpdateRecipeIconPosition (RecipeIcon, null);
            break;
        }
      }
    }

    public void OnCompletedChanged()
    {
      UpdateLayout ();
    }

    public void OnRecipeButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      // A positive RecipeId opens the recipe panel with UserRecipe, which UpdateLayout sets only
      // in the finished branch and the EventDish and EventPoolDish cases.
      if (UserEventChallengeRecipe.RecipeId > 0)
      {
        ViewManager.RecipeDetailPanelView.Show ();
        ViewManager.RecipeDetailPanelView.Init (UserRecipe, false, null, UserEventChallengeRecipe);
      }
      else
      {
        ViewManager.ChefChallengeRecipeDetailPanelView.Show ();
        ViewManager.ChefChallengeRecipeDetailPanelView.Init (UserEventChallengeRecipe);
      }
    }

    public void PlayCompleteAnimation ()
    {
      // Unity cannot start a coroutine on an inactive object, so hidden cards skip the effect.
      if (gameObject.activeSelf) {
        StartCoroutine (CompleteAnimation ());
      }
    }

    IEnumerator CompleteAnimation ()
    {
      // The effect starts half a second of real time after the call, from the "None" state that
      // Init sets.
      yield return new WaitForSecondsRealtime (0.5f);
      CompleteEffect.PlayAnimation ("TransitionIn");
    }
  }
}
