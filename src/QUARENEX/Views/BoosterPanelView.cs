/*
 * Builds the booster shop list once, then on later opens only refreshes each row. The first Init
 * creates one row per booster in Order, and later calls run Resubscribe on the existing rows.
 * Either way, rows still locked for the user's diner level are moved to the end of the layout, and
 * the list scrolls back to the top. Close clears every row's subscriptions, which Resubscribe sets
 * up again on the next Init.
 */
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class BoosterPanelView : BasePanelView
    {
        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;

        private List<BoosterElementView> _elementList = new List<BoosterElementView>();
        private bool _inited = false;
        
        public bool IsPurchasing { get; set; }
		
        public void Init()
        {
            if (!_inited)
            {
                IsPurchasing = false;
                
                _inited = true;
                // The row list is fixed from here on, and later Init calls reuse these rows.
                _elementList = UserService.BoosterList.OrderBy(x => x.Order).Select(x => CreateElementView(x)).ToList();
            }
            else
            {
                foreach (var boosterElement in _elementList)
                {
                    boosterElement.Resubscribe();
                }
            }
            
            // Walking rows by ascending unlock level and moving each locked one last leaves the
            // locked rows at the bottom in unlock-level order. For example, locked rows at 8 and 5
            // are moved 5 then 8, so 8 ends last.
            foreach (var boosterElementView in _elementList.OrderBy(x => x.Booster.UnlockDinerLevel))
            {
                if (boosterElementView.Booster.UnlockDinerLevel > UserService.UserData.DinerLevel)
                {
                    boosterElementView.GetComponent<RectTransform>().SetAsLastSibling();
                }
            }

			var elementListRectTransform = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            // Resets the y position to 0 so the list opens scrolled to the top.
            elementListRectTransform.anchoredPosition = new Vector2(elementListRectTransform.anchoredPosition.x, 0);

            RefreshLanguage();
        }

        public BoosterElementView CreateElementView(Booster booster)
        {
            var element = Instantiate(ElementPrefab, ElementGrid.transform);
            var elementView = element.GetComponent<BoosterElementView>();
            
            elementView.Init(booster);

            return elementView;
        }

        public override void Close()
        {
            foreach (var boosterElement in _elementList)
            {
                // Drops the magic powder subscriptions while the panel is hidden.
                boosterElement.ClearDisposables();
            }
            
            base.Close();
        }
        
        public override void OnCloseButtonClick()
        {
            base.OnCloseButtonClick();

            ViewManager.HUDView.ToggleMenu("Kitchen");
        }
        
        public override void RefreshLanguage()
        {
            foreach (var boosterElement in _elementList)
            {
                boosterElement.RefreshLanguage();
            }
			
            base.RefreshLanguage();
        }
    }
}
