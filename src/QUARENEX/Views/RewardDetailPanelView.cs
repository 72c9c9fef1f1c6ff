/*
 * Shows the detail popup for one reward, choosing icon, title and description by reward type.
 * Customization, tool and buff rewards look up their data by RewardReferenceId and fill the
 * special or buff icon slot. Any other type except Ingredient is treated as a plain currency-like
 * reward.
 */
namespace QUARENEX.Views
{
using System;
using UnityEngine;
using UnityEngine.UI;
using QUARENEX.Business;
using QUARENEX.Models;

public class RewardDetailPanelView : BasePanelView
{
  public Text TitleText;
  public Image SpecialIcon;
  public Image BuffIcon;
  public Text DescriptionText;

  public void Init(Reward reward)
  {
    switch (reward.RewardType) {
      case "Customization":
        SpecialIcon.gameObject.SetActive(true);
        BuffIcon.gameObject.SetActive(false);
        SpecialIcon.sprite = ViewManager.GetCustomizationSprite(reward.RewardReferenceId);
        TitleText.text = UserService.GetOtherText("CustomizationName", reward.RewardReferenceId);
        DescriptionText.text = ViewManager.GetCustomizationDescription(UserService.GetUserCustomization(reward.RewardReferenceId));
        break;
      case "Tool":
        SpecialIcon.gameObject.SetActive(true);
        BuffIcon.gameObject.SetActive(false);
        var tool = UserService.GetTool(reward.RewardReferenceId);
        SpecialIcon.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);
        TitleText.text = UserService.GetOtherText("ToolName", reward.RewardReferenceId);
        DescriptionText.text = UserService.GetOtherText("ToolDescription", reward.RewardReferenceId);
        break;
      case "Buff":
        SpecialIcon.gameObject.SetActive(false);
        BuffIcon.gameObject.SetActive(true);
        var buff = UserService.GetBuff(reward.RewardReferenceId);
        BuffIcon.sprite = ViewManager.UIAtlas.GetSprite(buff.BigIcon);
        TitleText.text = UserService.GetOtherText("BuffName", reward.RewardReferenceId);
        DescriptionText.text = ViewManager.GetBuffDescription(reward.RewardReferenceId, reward.RewardDuration);
        break;
      // Ingredient rewards change nothing, so the icons and texts keep whatever an earlier Init
      // set.
      case "Ingredient":
        break;
      // The type string builds every key. A "Coin" reward of 50 uses sprite "icon_coin" and title
      // key "CoinText", and its description is that title followed by " x 50". It shows in the
      // buff slot, not the special one.
      default:
        SpecialIcon.gameObject.SetActive(false);
        BuffIcon.gameObject.SetActive(true);
        BuffIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + reward.RewardType.ToLower());
        TitleText.text = UserService.GetUIText(reward.RewardType + "Text");
        DescriptionText.text = UserService.GetUIText(reward.RewardType + "Text") + " x " + reward.RewardAmount;
        break;
    }
  }
}
}
