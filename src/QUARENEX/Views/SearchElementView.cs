/*
 * One tag toggle in the search grid. It draws its selected state from the list the parent passes
 * in and reports clicks to that parent, which owns the selection.
 */
namespace QUARENEX.Views
{
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QUARENEX.Business;
using QUARENEX.Models;

public class SearchElementView : BaseElementView
{
  public Image Background;
  public Image TagIcon;
  public GameObject Block;

  private SearchPanelView _parent;
  
  public Tag Tag { get; set; }
  
  public void Init(SearchPanelView parent, Tag tag)
	{
    _parent = parent;
    Tag = tag;

    TagIcon.sprite = ViewManager.UIAtlas.GetSprite(Tag.Icon);

    // An empty list leaves the button unselected and unblocked until the parent refreshes it.
    UpdateButton(new List<Tag>());
  }

  public void UpdateButton(List<Tag> selectedTagList)
  {
    if (selectedTagList.Contains(Tag)) {
      Background.sprite = ViewManager.UIAtlas.GetSprite("trend_button_select");
      Block.SetActive(false);
    }
    else {
      Background.sprite = ViewManager.UIAtlas.GetSprite("trend_button");
      // Once two tags are chosen, every unselected button shows Block, which caps the selection at
      // two.
      Block.SetActive(selectedTagList.Count == 2);
    }
  }

  public void OnSelectButtonClick()
  {
    SoundManager.PlayButtonGeneral();
    _parent.UpdateSelectedTag(Tag);
  }
}
}
