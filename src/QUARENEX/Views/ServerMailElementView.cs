/*
 * Shows one inbox row that is either a server mail or a refund. Each Init fills the title, message
 * and icons for its source and sets the other source's property to null. OnRewardButtonClick uses
 * that to hand the row to the matching collect method on ServerMailPanelView. Both Inits end with
 * UpdateScrollRect.
 */
namespace QUARENEX.Views
{
using UnityEngine;
using UnityEngine.UI;
using Melsatra;
using MailService = Melsatra.MailService;
using QUARENEX.Models;
using QUARENEX.Business;

public class ServerMailElementView : BaseElementView 
{
  public Text MailMessageText;
  public Text MailTitleText;
  public Image MailCurrencyIcon;
  public Text MailCurrencyAmountText;
  public Image MailRewardIcon;

  public MailService.MailInfo MailInfo { get; set; }
  public UserRefund UserRefund { get; set; }

  public void Init(MailService.MailInfo mailInfo)
  {
    MailInfo = mailInfo;
    UserRefund = null;
    MailTitleText.text = MailInfo.Title;
    MailMessageText.text = MailInfo.Message;
    
    // Only the first reward of a mail is shown. A mail with no rewards leaves the icons and amount
    // text as an earlier Init set them.
    if (MailInfo.RewardList.Count > 0) {
      var reward = MailInfo.RewardList[0];
      // Reward types here are lowercase keys. Customization and tool show the reward icon, and
      // every other type shows the currency icon with an amount.
      MailCurrencyIcon.gameObject.SetActive(reward.RewardType != "customization" &&
        reward.RewardType != "tool");
      MailRewardIcon.gameObject.SetActive(reward.RewardType == "customization" ||
        reward.RewardType == "tool");

      // A type not listed here still switches the icon slots but sets no sprite or amount.
      switch (reward.RewardType) {
        case "coin":
          MailCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_coin");
          MailCurrencyAmountText.text = reward.RewardValue.ToString();
          break;
        case "gem":
          MailCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_gem");
          MailCurrencyAmountText.text = reward.RewardValue.ToString();
          break;
        case "cash":
          MailCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_cash");
          MailCurrencyAmountText.text = reward.RewardValue.ToString();
          break;
        case "magic_powder":
          MailCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_magicpowder");
          MailCurrencyAmountText.text = reward.RewardValue.ToString();
          break;
        case "customization":
          // For customization and tool rewards, RewardValue holds the item id cast to int. A
          // failed lookup keeps the old sprite.
          var customization = UserService.GetCustomization((int)reward.RewardValue);
          if (customization != null) {
            MailRewardIcon.sprite = ViewManager.GetCustomizationSprite(customization.CustomizationId);
          }
          break;
        case "tool":
          var tool = UserService.GetTool((int)reward.RewardValue);
          if (tool != null) {
            MailRewardIcon.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);
          }
          break;
        // Each buff key maps to a fixed buff id (buff_1 to 1, and so on). RewardValue is formatted
        // by Converters.UnitTimerText instead of being shown as a plain count.
        case "buff_1":
          var buff = UserService.GetBuff(1);
          if (buff != null) {
            MailCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(buff.Icon);
          }
          MailCurrencyAmountText.text = Converters.UnitTimerText(reward.RewardValue, true, 2);
          break;
        case "buff_2":
          buff = UserService.GetBuff(2);
          if (buff != null) {
            MailCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(buff.Icon);
          }
          MailCurrencyAmountText.text = Converters.UnitTimerText(reward.RewardValue, true, 2);
          break;
        case "buff_3":
          buff = UserService.GetBuff(3);
          if (buff != null) {
            MailCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(buff.Icon);
          }
          MailCurrencyAmountText.text = Converters.UnitTimerText(reward.RewardValue, true, 2);
          break;
      }
    }

    UpdateScrollRect();
  }

  public void Init(UserRefund userRefund)
  {
    UserRefund = userRefund;
    MailInfo = null;
    // Stays empty when RefundType matches neither case. The sprite key is then "icon_", and the
    // amount and message keep their earlier values.
    var costType = string.Empty;

    MailTitleText.text = UserService.GetUIText("RefundTitleText");
    MailRewardIcon.gameObject.SetActive(false);
    MailCurrencyIcon.gameObject.SetActive(true);
    switch (UserRefund.RefundType) {
      case "Customization":
        var customization = UserService.GetCustomization(userRefund.RefundReferenceId);
        // The refund shows the item's unlock price: the amount and currency come from the
        // customization's unlock fields. The description is formatted with the item name and that
        // currency's label.
        costType = customization.UnlockType;
        MailCurrencyAmountText.text = customization.UnlockCurrencyAmount.ToString();
        MailMessageText.text = string.Format(UserService.GetUIText("RefundDescriptionText"), 
          UserService.GetOtherText("CustomizationName", customization.CustomizationId),
          UserService.GetUIText(customization.UnlockType + "Text"));
        break;
      case "Tool":
        var tool = UserService.GetTool(userRefund.RefundReferenceId);
        costType = tool.UnlockType;
        MailCurrencyAmountText.text = tool.UnlockRequireAmount.ToString();
        MailMessageText.text = string.Format(UserService.GetUIText("RefundDescriptionText"), 
          UserService.GetOtherText("ToolName", tool.ToolId),
          UserService.GetUIText(tool.UnlockType + "Text"));
        break;
    }

    // The currency type names the icon, so an UnlockType of "Gem" becomes "icon_gem".
    MailCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + costType.ToLower());
    
    UpdateScrollRect();
  }

  public void OnRewardButtonClick()
  {
    SoundManager.PlayButtonGeneral();
    // Mail is checked first if both are set. When neither is set, the click only plays the sound.
    if (MailInfo != null) {
      ViewManager.ServerMailPanelView.CollectMail(this);
    }
    else if (UserRefund != null) {
      ViewManager.ServerMailPanelView.CollectUserRefund(this);
    }
  }
}
}
