/*
 * Lists the event packs of the current event and closes itself when their remaining time reaches
 * zero. The first Init creates one element per pack config, and later calls only refresh those
 * elements, so a different starterPackConfigId passed later changes nothing. Each Init subscribes
 * to the remaining time, and Close refreshes the HUD's event pack button before closing.
 */
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
  public class EventPackPanelView : BasePanelView
  {
    UserData _userData;

    public Text EventPackTitleText;
    public Text RemainTimeText;
    public LayoutGroup ElementGrid;
    public GameObject ElementPrefab;

    bool _inited = false;

    List<EventPackElementView> _elementList = new List<EventPackElementView>();

    public void Init(int starterPackConfigId)
    {
      if (!_inited)
      {
        _inited = true;
        _userData = UserService.UserData;

        // Each new element is initialized with its config, which subscribes it to its purchase
        // count.
        _elementList = UserService.GetEventPackConfigList(_userData.EventPackEventId, starterPackConfigId)
                            .Select(x => CreateElementView(x)).ToList();
      }
      else
      {
        foreach (var e in _elementList)
        {
          e.Resubscribe();
        }        
      }

      EventPackTitleText.text = UserService.GetOtherText("EventPackTitle", UserService.UserData.ServerEventId);

      AddDisposable(PropertyWeakSubscription.Subscribe(_userData, () => _userData.EventPackRemainTime, OnEventPackRemainTimeChanged));
      OnEventPackRemainTimeChanged();
      RefreshLanguage();
    }

    public EventPackElementView CreateElementView(EventPackConfig eventPackConfig)
    {
      GameObject go = Instantiate(ElementPrefab, ElementGrid.transform);
      EventPackElementView eventPackElementView = go.GetComponent<EventPackElementView>();
      eventPackElementView.Init(eventPackConfig);
      return eventPackElementView;
    }

    public void OnEventPackRemainTimeChanged()
    {
      // When the remaining time reaches zero, the panel closes, and the countdown text below is
      // still set.
      if (_userData.EventPackRemainTime == 0)
      {
        Close ();
      }
      RemainTimeText.text = string.Format (UserService.GetUIText ("StarterPackPanelText1"), Converters.UnitTimerText (_userData.EventPackRemainTime, true, 2));
    }

    public override void Close ()
    {
      // The HUD button is refreshed before the base close runs.
      ViewManager.HUDView.UpdateEventPackButton ();
      base.Close ();
    }
  }
}
