/*
 * Grid of tag toggles for search. The element views are built once from UserService.TagDict on the
 * first Init and reused afterwards. Each toggle click updates the selection list and redraws every
 * element from it.
 */
namespace QUARENEX.Views
{
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QUARENEX.Business;
using QUARENEX.Models;
using System.Linq;

public class SearchPanelView : BasePanelView
{
  public GridLayoutGroup ElementGrid;
  public GameObject ElementPrefab;

  private bool _inited;
  private List<Tag> _searchTagList = new List<Tag>();
  private List<SearchElementView> _elementList = new List<SearchElementView>();

  public void Init(List<Tag> searchTagList)
  {
    if (!_inited) {
      _inited = true;
      foreach (var tag in UserService.TagDict.Values) {
        _elementList.Add(CreateElementView(tag));
      }
    }

    // The list is kept by reference, so the toggles edit the caller's own list and the search
    // button only has to close the panel.
    _searchTagList = searchTagList;
    RefreshElementList();

    RefreshLanguage();
  }

  public SearchElementView CreateElementView(Tag tag)
  {
    var go = GameObject.Instantiate(ElementPrefab, ElementGrid.transform);
    var elementView = go.GetComponent<SearchElementView>();
    elementView.Init(this, tag);
    return elementView;
  }

  /// <summary>
  /// Adds a tag that is absent and removes one that is present. The two-tag cap comes only from
  /// Block on the unselected elements.
  /// </summary>
  public void UpdateSelectedTag(Tag tag)
  {
    if (!_searchTagList.Contains(tag)) {
      _searchTagList.Add(tag);
    }
    else {
      _searchTagList.Remove(tag);
    }
    
    RefreshElementList();
  }

  private void RefreshElementList()
  {
    foreach (var elementView in _elementList) {
      elementView.UpdateButton(_searchTagList);
    }
  }

  public void OnSearchButtonClick()
  {
    SoundManager.PlayButtonGeneral();
    Close();
  }
}
}
