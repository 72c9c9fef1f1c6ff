/*
 * Fills the goal detail popup for one challenge entry, with one Init for regular chef challenges
 * and one for event challenges. Both reset the shared widgets, branch on the challenge type string
 * to show a badge, rating, icons and a description built from localized format strings, then call
 * RefreshLanguage. The event overload takes its tag and tool from the user entry instead of the
 * challenge definition and handles a different set of types. Types not listed in a switch leave
 * the top text empty and every optional widget hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using QUARENEX.Business;

namespace QUARENEX.Views
{
	public class ChefChallengeRecipeDetailPanelView : BasePanelView 
	{
		public Text TopText;
		public Text TopRatingText;
		public Image RecipeDish;
		public Image AnyIcon;
		public GameObject OneTagContainer;
		public Image OneTagIcon;
		public GameObject TwoTagContainer;
		public Image TwoTagIcon1;
		public Image TwoTagIcon2;
		public Text DescriptionText;
		
		public void Init(UserChefChallengeRecipe userChefChallengeRecipe)
		{
			// Held disposables are dropped before refilling; the widgets below are hidden so each
			// case turns on only what it uses.
			ClearDisposables();	

			TopText.text = string.Empty;
			TopRatingText.gameObject.SetActive(false);
			AnyIcon.gameObject.SetActive(false);
			OneTagContainer.SetActive(false);
			TwoTagContainer.SetActive(false);

			// Description placeholders in order: NewDish {0} is the tag name and/or tool text;
			// Dish {0} is the rating then tag and/or tool; MagicPowderDish {0} is the rating with
			// 0 counted as 1.
			switch (userChefChallengeRecipe.ChefChallengeRecipe.ChefChallengeType)
			{
				case "NewDish":
				{
					TopText.text = UserService.GetUIText("NewDishText");
					var tag = UserService.GetTag(userChefChallengeRecipe.ChefChallengeRecipe.ReferenceId);
					var tool = UserService.GetTool(userChefChallengeRecipe.ChefChallengeRecipe.ToolType, 1);
					// A tag and a tool both found give two icons and the two-name text; otherwise
					// the single found one gives one icon and the one-name text.
					if (tag != null && tool != null)
					{
						TwoTagContainer.SetActive(true);
						TwoTagIcon1.sprite = ViewManager.UIAtlas.GetSprite(tag.Icon);
						TwoTagIcon2.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);
						// Tag names come from the TagName other-text keyed by TagId; tool names
						// are UI texts keyed by the tool type with "Text" appended, so a tool type
						// T reads key "TText".
						DescriptionText.text = string.Format(UserService.GetUIText("ChallengeNewDishTwoTagText"), 
						                                     UserService.GetOtherText("TagName", tag.TagId),
						                                     UserService.GetUIText(userChefChallengeRecipe.ChefChallengeRecipe.ToolType + "Text"));
					}
					else 
					{
						OneTagContainer.SetActive(true);
						if (tag != null)
						{
							OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite(tag.Icon);
							DescriptionText.text = string.Format(UserService.GetUIText("ChallengeNewDishOneTagText"), 
							                                     UserService.GetOtherText("TagName", tag.TagId));
						}
						else
						{
							OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);
							DescriptionText.text = string.Format(UserService.GetUIText("ChallengeNewDishOneTagText"), 
							                                     UserService.GetUIText(userChefChallengeRecipe.ChefChallengeRecipe.ToolType + "Text"));
						}
					}
					break;
				}
				case "Dish":
				{
					TopRatingText.gameObject.SetActive(true);
					// A rating of 0 is shown on the badge as 1: Rating 0 gives "1", Rating 2 gives
					// "2".
					if (userChefChallengeRecipe.ChefChallengeRecipe.Rating == 0)
					{
						TopRatingText.text = "1";
					}
					else 
					{
						TopRatingText.text = userChefChallengeRecipe.ChefChallengeRecipe.Rating.ToString();
					}
					var tag = UserService.GetTag(userChefChallengeRecipe.ChefChallengeRecipe.ReferenceId);
					var tool = UserService.GetTool(userChefChallengeRecipe.ChefChallengeRecipe.ToolType, 1);
					if (tag != null && tool != null)
					{
						TwoTagContainer.SetActive(true);
						TwoTagIcon1.sprite = ViewManager.UIAtlas.GetSprite(tag.Icon);
						TwoTagIcon2.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);
						// The rating goes into the format as stored, before the tag and tool
						// names.
						DescriptionText.text = string.Format(UserService.GetUIText("ChallengeDishTwoTagText"), 
						                                     userChefChallengeRecipe.ChefChallengeRecipe.Rating,
						                                     UserService.GetOtherText("TagName", tag.TagId),
						                                     UserService.GetUIText(userChefChallengeRecipe.ChefChallengeRecipe.ToolType + "Text"));
					}
					else
					{
						OneTagContainer.SetActive(true);
						if (tag != null)
						{
							OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite(tag.Icon);
							DescriptionText.text = string.Format(UserService.GetUIText("ChallengeDishOneTagText"), 
							                                     userChefChallengeRecipe.ChefChallengeRecipe.Rating,
							                                     UserService.GetOtherText("TagName", tag.TagId));
						}
						else
						{
							OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);
							DescriptionText.text = string.Format(UserService.GetUIText("ChallengeDishOneTagText"), 
							                                     userChefChallengeRecipe.ChefChallengeRecipe.Rating,
							                                     UserService.GetUIText(userChefChallengeRecipe.ChefChallengeRecipe.ToolType + "Text"));
						}
					}
					break;
				}
				case "ShinyDish":
				{
					// No rating or tags here: only the shiny icon at native size and a fixed
					// description.
					TopText.text = UserService.GetUIText("ShinyDishText");
					AnyIcon.sprite = ViewManager.UIAtlas.GetSprite("challenge_icon_shiny");
					AnyIcon.SetNativeSize();
					AnyIcon.gameObject.SetActive(true);
					DescriptionText.text = UserService.GetUIText("ChallengeShinyDishText");
					break;
				}
				case "MagicPowderDish":
				{
					TopRatingText.gameObject.SetActive(true);
					if (userChefChallengeRecipe.ChefChallengeRecipe.Rating == 0)
					{
						TopRatingText.text = "1";
					}
					else 
					{
						TopRatingText.text = userChefChallengeRecipe.ChefChallengeRecipe.Rating.ToString();
					}
					OneTagContainer.SetActive(true);
					OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_magicpowder");
					// Both badge and description count 0 as 1: Rating 0 gives badge "1" and {0} =
					// 1; Rating 4 gives "4" and 4.
					DescriptionText.text = string.Format(UserService.GetUIText("ChallengeMagicPowderDishText"),
					                                     userChefChallengeRecipe.ChefChallengeRecipe.Rating == 0 ? 1 : userChefChallengeRecipe.ChefChallengeRecipe.Rating);
					break;
				}
			}
			
			RefreshLanguage();
		}
		
		/// <summary>
		/// Same reset-then-switch layout as the regular overload, but for an event challenge entry.
		/// </summary>
		public void Init(UserEventChallengeRecipe userEventChallengeRecipe)
		{
			ClearDisposables();	
			
			TopText.text = string.Empty;
			TopRatingText.gameObject.SetActive(false);
			AnyIcon.gameObject.SetActive(false);
			OneTagContainer.SetActive(false);
			TwoTagContainer.SetActive(false);
			
			switch (userEventChallengeRecipe.EventChallengeRecipe.ChefChallengeType)
			{
				// Region and ingredient event goals share the Dish layout and format strings;
				// there is no NewDish case here.
				case "EventRegionDish":
				case "EventIngredientDish":
				{
					TopRatingText.gameObject.SetActive(true);
					if (userEventChallengeRecipe.EventChallengeRecipe.Rating == 0)
					{
						TopRatingText.text = "1";
					}
					else 
					{
						TopRatingText.text = userEventChallengeRecipe.EventChallengeRecipe.Rating.ToString();
					}
					// Tag and tool come from the user's event entry rather than from
					// EventChallengeRecipe, unlike the regular overload.
					var tag = UserService.GetTag(userEventChallengeRecipe.TagId);
					var tool = UserService.GetTool(userEventChallengeRecipe.ToolType, 1);
					if (tag != null && tool != null)
					{
						TwoTagContainer.SetActive(true);
						TwoTagIcon1.sprite = ViewManager.UIAtlas.GetSprite(tag.Icon);
						TwoTagIcon2.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);
						DescriptionText.text = string.Format(UserService.GetUIText("ChallengeDishTwoTagText"), 
						                                     userEventChallengeRecipe.EventChallengeRecipe.Rating,
						                                     UserService.GetOtherText("TagName", tag.TagId),
						                                     UserService.GetUIText(userEventChallengeRecipe.ToolType + "Text"));
					}
					else
					{
						OneTagContainer.SetActive(true);
						if (tag != null)
						{
							OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite(tag.Icon);
							DescriptionText.text = string.Format(UserService.GetUIText("ChallengeDishOneTagText"), 
							                                     userEventChallengeRecipe.EventChallengeRecipe.Rating,
							                                     UserService.GetOtherText("TagName", tag.TagId));
						}
						else
						{
							OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);
							DescriptionText.text = string.Format(UserService.GetUIText("ChallengeDishOneTagText"), 
							                                     userEventChallengeRecipe.EventChallengeRecipe.Rating,
							                                     UserService.GetUIText(userEventChallengeRecipe.ToolType + "Text"));
						}
					}
					break;
				}
				case "ShinyDish":
				{
					// Same content as the regular ShinyDish case.
					TopText.text = UserService.GetUIText("ShinyDishText");
					AnyIcon.sprite = ViewManager.UIAtlas.GetSprite("challenge_icon_shiny");
					AnyIcon.SetNativeSize();
					AnyIcon.gameObject.SetActive(true);
					DescriptionText.text = UserService.GetUIText("ChallengeShinyDishText");
					break;
				}
				case "MagicPowderDish":
				{
					TopRatingText.gameObject.SetActive(true);
					if (userEventChallengeRecipe.EventChallengeRecipe.Rating == 0)
					{
						TopRatingText.text = "1";
					}
					else 
					{
						TopRatingText.text = userEventChallengeRecipe.EventChallengeRecipe.Rating.ToString();
					}
					OneTagContainer.SetActive(true);
					OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_magicpowder");
					// Rating 0 counts as 1 here too: 0 gives {0} = 1, 3 gives 3.
					DescriptionText.text = string.Format(UserService.GetUIText("ChallengeMagicPowderDishText"),
					                                     userEventChallengeRecipe.EventChallengeRecipe.Rating == 0 ? 1 : userEventChallengeRecipe.EventChallengeRecipe.Rating);
					break;
				}
			}
			
			// Runs after every field is filled.
			RefreshLanguage();
		}
	}
}
