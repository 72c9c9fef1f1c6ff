/*
 * One row of the tool picker. Init binds a user tool once and watches its IsNew flag. UpdateLayout
 * runs for each chosen cook spot: it shows the row only for unlocked tools of that spot's type and
 * swaps the select button for a notice when the tool is in use.
 */
namespace QUARENEX.Views
{
using UnityEngine;
using UnityEngine.UI;
using QUARENEX.Business;
using QUARENEX.Models;
using Melsatra;
using System.Linq;

public class SelectToolElementView : BaseElementView
{
  public Image ToolIcon;
  public Text ToolNameText;
  public Text ToolDescriptionText;
  public GameObject NewIcon;
  public Button SelectButton;
  public GameObject NotAvailableContainer;

  public UserTool UserTool { get; set; }
  public UserToolSpot UserToolSpot { get; set; }

  public void Init(UserTool userTool)
  {
    UpdateScrollRect();

    UserTool = userTool;
    ToolIcon.sprite = ViewManager.UIAtlas.GetSprite(UserTool.Tool.Icon);
    ToolNameText.text = UserService.GetOtherText("ToolName", UserTool.ToolId);
    ToolDescriptionText.text = UserService.GetOtherText("ToolDescription", UserTool.ToolId);

    // The subscription is added to the element's disposables, which SelectToolPanelView.Close
    // clears.
    AddDisposable(PropertyWeakSubscription.Subscribe(UserTool, () => UserTool.IsNew, OnIsNewChanged));
    OnIsNewChanged();
  }
  
  public void UpdateLayout(UserToolSpot userToolSpot, int ingredientRarity)
  {
    // A null spot returns before anything changes, so the row stays as it was last laid out.
    if (userToolSpot == null) return;

    UserToolSpot = userToolSpot;

    gameObject.SetActive(UserTool.IsUnlocked && UserTool.Tool.ToolType == userToolSpot.ToolType);
    // A tool counts as in use when any cook spot already holds its id.
    var toolOccupied = UserService.UserCookSpotList.Any(x => x.ToolId == UserTool.ToolId);
    NotAvailableContainer.SetActive(toolOccupied);
    SelectButton.gameObject.SetActive(!toolOccupied);
  }

  public void OnIsNewChanged()
  {
    // The new badge shows only for new tools that the diner level has already unlocked.
    NewIcon.gameObject.SetActive(UserTool.IsNew && 
      UserTool.Tool.UnlockDinerLevel <= UserService.UserData.DinerLevel);
  }

  public void OnSelectButtonClick()
  {
    SoundManager.PlayButtonGeneral();
    
    UserService.AssignUserTool(UserTool);
    ViewManager.SelectToolPanelView.Close();
    ViewManager.GachaRecipePanelView.SelectUserToolSpot(UserToolSpot);
  }
}
}
