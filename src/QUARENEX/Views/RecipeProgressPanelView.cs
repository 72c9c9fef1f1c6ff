/*
 * Fills a cookbook progress panel for either one tool type or one event. Init picks the header
 * art, texts and recipe subset from UserService. It then derives three counters from that subset
 * (unlocked recipes, shiny discoveries and summed ratings) and sets each row's text, background
 * color and complete icon, ending with RefreshLanguage.
 */
namespace QUARENEX.Views
{
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QUARENEX.Business;
using QUARENEX.Models;
using System.Linq;

public class RecipeProgressPanelView : BasePanelView
{
  public Image CookbookBackground;
  public Image CookbookFrame;
  public Image CookbookIcon;
  public Text CookbookText;
  public Text DescriptionText;
  public Image RecipeProgressBackground;
  public GameObject RecipeProgressCompleteIcon;
  public Text RecipeProgressText;
  public Image ShinyProgressBackground;
  public GameObject ShinyProgressCompleteIcon;
  public Text ShinyRecipeProgressText;
  public Image RatingProgressBackground;
  public GameObject RatingProgressCompleteIcon;
  public Text RatingProgressText;

  /// <summary>
  /// Holds the recipes counted by the last Init. It keeps its prior contents when Init gets an
  /// empty tool type and an event id of zero or less, because neither branch then reassigns it.
  /// </summary>
  private List<UserRecipe> _userRecipeList = new List<UserRecipe>();

  public void Init(string toolType, int eventId)
  {
    // A non-empty tool type takes this branch even when eventId is positive. It counts only
    // non-event recipes (EventId 0) whose unlock level the user's current diner level has reached.
    if (toolType != string.Empty)
    {
      CookbookBackground.sprite = ViewManager.UIAtlas.GetSprite("frame_cookbook");
      CookbookFrame.sprite = ViewManager.UIAtlas.GetSprite("frame_cookbook_bg");
      CookbookIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_tool_" + toolType.ToLower());
      CookbookIcon.SetNativeSize();
      CookbookText.text = UserService.GetUIText(toolType + "Text");
      DescriptionText.text = UserService.GetUIText("RecipeProgressPanelText1");
      _userRecipeList = UserService
        .UserRecipeDict.Values
        .Where(x => x.Recipe.ToolType == toolType && x.Recipe.UnlockDinerLevel <= UserService.UserData.DinerLevel && x.Recipe.EventId == 0)
        .ToList();
    }
    else if (eventId > 0)
    {
      CookbookBackground.sprite = ViewManager.UIAtlas.GetSprite("frame_cookbook_event");
      CookbookFrame.sprite = ViewManager.UIAtlas.GetSprite("frame_cookbook_bg_event");
      CookbookIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_event_" + eventId);
      CookbookIcon.SetNativeSize();
      CookbookText.text = UserService.GetOtherText("EventName", eventId);
      DescriptionText.text = UserService.GetUIText("RecipeProgressPanelText2");
      // The event branch filters by event id alone, with no diner-level check, so every recipe of
      // the event counts toward the totals.
      _userRecipeList = UserService
        .UserRecipeDict.Values
        .Where(x => x.Recipe.EventId == eventId)
        .ToList();
    }

    var unlockedAmount = _userRecipeList.Count(x => x.IsUnlocked);
    var shinyDiscoveredAmount = _userRecipeList.Count(x => x.ShinyDiscovered);
    var needAmount = _userRecipeList.Count();
    var ratingAmount = _userRecipeList.Sum(x => x.Rating);
    // Each recipe can score at most five. With 4 recipes rated 5, 3, 0 and 2, the text reads
    // 10/20.
    var maxRatingAmount = needAmount * 5;

    RecipeProgressText.text = unlockedAmount + "/" + needAmount;
    ShinyRecipeProgressText.text = shinyDiscoveredAmount + "/" + needAmount;
    RatingProgressText.text = ratingAmount + "/" + maxRatingAmount;

    // A row is complete only when its count equals the total. With zero recipes every count is 0,
    // so all three rows take the complete color and icon.
    if (unlockedAmount == needAmount)
    {
      RecipeProgressBackground.color = new Color32(173, 255, 120, 255);
      RecipeProgressCompleteIcon.gameObject.SetActive(true);
    }
    else
    {
      RecipeProgressBackground.color = new Color32(229, 222, 194, 255);
      RecipeProgressCompleteIcon.gameObject.SetActive(false);
    }

    if (shinyDiscoveredAmount == needAmount)
    {
      ShinyProgressBackground.color = new Color32(173, 255, 120, 255);
      ShinyProgressCompleteIcon.gameObject.SetActive(true);
    }
    else
    {
      ShinyProgressBackground.color = new Color32(229, 222, 194, 255);
      ShinyProgressCompleteIcon.gameObject.SetActive(false);
    }

    if (ratingAmount == maxRatingAmount)
    {
      RatingProgressBackground.color = new Color32(173, 255, 120, 255);
      RatingProgressCompleteIcon.gameObject.SetActive(true);
    }
    else
    {
      RatingProgressBackground.color = new Color32(229, 222, 194, 255);
      RatingProgressCompleteIcon.gameObject.SetActive(false);
    }

    RefreshLanguage();
  }
}
}
