/*
 * Panel listing the user's tools for one cook spot. The rows are created once, sorted by
 * Tool.Order, and each later Init only passes the spot on to them. Close releases their
 * subscriptions, and RefreshLanguage passes down to each row.
 */
namespace QUARENEX.Views
{
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Melsatra;
using QUARENEX.Business;
using QUARENEX.Models;
using System.Linq;

public class SelectToolPanelView : BasePanelView
{
  public Text TitleText;
  public LayoutGroup ElementGrid;
  public GameObject ElementPrefab;

  private bool _inited;
  private List<SelectToolElementView> _elementList = new List<SelectToolElementView>();
  
  public UserToolSpot UserToolSpot { get; set; }
  
  public void Init(UserToolSpot userToolSpot, int ingredientRarity)
  {
    UserToolSpot = userToolSpot;
    
    if (!_inited) {
      _inited = true;
      _elementList = UserService.UserToolDict.Values
        .OrderBy(x => x.Tool.Order)
        .Select(x => CreateElementView(x)).ToList();
    }
    
    foreach (var elementView in _elementList) {
      elementView.UpdateLayout(UserToolSpot, ingredientRarity);
    }

    // The title is a literal "Select " prefix plus the spot's tool type. The first
    // VerticalLayoutGroup in the children is then moved back to y 0, so a reopened list starts at
    // the top.
    TitleText.text = string.Format("Select {0}", UserToolSpot.ToolType);
    var scrollRect = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
    scrollRect.anchoredPosition = new Vector2(scrollRect.anchoredPosition.x, 0);

    RefreshLanguage();
  }

  public SelectToolElementView CreateElementView(UserTool userTool)
  {
    var go = GameObject.Instantiate(ElementPrefab, ElementGrid.transform);
    var elementView = go.GetComponent<SelectToolElementView>();
    elementView.Init(userTool);
    return elementView;
  }
  
  public override void Close()
  {
    // The rows drop their IsNew subscriptions before the base close runs.
    foreach (var element in _elementList) element.ClearDisposables();
    base.Close();
  }
  
  public override void RefreshLanguage()
  {
    foreach (var element in _elementList) element.RefreshLanguage();
    base.RefreshLanguage();
  }
}
}
