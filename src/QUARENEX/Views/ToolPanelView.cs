/*
 * Unity panel that shows one button per tool spot and a list of tool elements for the selected
 * spot's tool type. The first Init builds the buttons. Later calls only refresh their new-item
 * icons. Element views are created per tool type and kept, so switching spots reuses them. Every
 * Init points all buttons and elements at the chosen spot, resets the list's scroll offset and
 * schedules a tutorial check. Close clears element subscriptions before the base close.
 */
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;


namespace QUARENEX.Views
{
    public class ToolPanelView : BasePanelView
    {
        public LayoutGroup ButtonGrid;
        public GameObject ButtonPrefab;
        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;
        public ScrollRect ToolScrollRect;
        public UserToolSpot UserToolSpot { get; set; }
        List<ToolButtonElementView> _buttonList = new List<ToolButtonElementView>();
        List<ToolElementView> _elementList = new List<ToolElementView>();
        bool _inited = false;

        public void Init(UserToolSpot userToolSpot)
        {
            ClearDisposables();

            if (!_inited)
            {
                _inited = true;
                // Spots are ordered by the UnlockDinerLevel of level 0 of their tool type, so a
                // spot whose tool unlocks at level 1 comes before one at level 3.
                _buttonList = UserService.UserToolSpotList.OrderBy(x => UserService.GetTool(x.ToolType, 0).UnlockDinerLevel).Select(x => CreateButtonView(x)).ToList();
            }
            else {
                foreach (var buttonView in _buttonList)
                {
                    buttonView.UpdateNewIcon();
                }
            }
            
            UserToolSpot = userToolSpot;
            // Elements for a type are built only the first time that type is shown and never
            // removed. All previously shown types therefore stay in _elementList and are
            // resubscribed below.
            if (!_elementList.Any(x => x.UserTool.Tool.ToolType == UserToolSpot.ToolType))
            {
                foreach (var t in UserService.UserToolDict.Values.Where(x => x.Tool.ToolType == UserToolSpot.ToolType).OrderBy(x => x.Tool.Order))
                {
                    _elementList.Add(CreateElementView(t));
                }
            }

            foreach (var buttonView in _buttonList)
            {
                buttonView.UpdateSelectedState(UserToolSpot);
            }

            foreach (var elementView in _elementList)
            {
                elementView.Resubscribe(UserToolSpot);
            }

            //fix toolScroll anchoredPosition
            RectTransform elementRect = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            // Zeroing only y puts the first VerticalLayoutGroup found among the children back at
            // its start offset and keeps x unchanged.
            elementRect.anchoredPosition = new Vector2(elementRect.anchoredPosition.x, 0);

            // Called by name 0.1 seconds later. The scroll rect stays disabled while the
            // "ToolElementArrow" tutorial is started.
            Invoke("DisableToolScrollRect",0.1f);

            RefreshLanguage();
        }

        public void DisableToolScrollRect()
        {
            ToolScrollRect.enabled = !UserService.IsTutorialStarted("ToolElementArrow");
        }

        public ToolButtonElementView CreateButtonView(UserToolSpot userToolSpot)
        {
            var itemGo = Instantiate(ButtonPrefab, ButtonGrid.transform);
            var itemView = itemGo.GetComponent<ToolButtonElementView>();
            itemView.Init(this, userToolSpot);
            return itemView;
        }

        public ToolElementView CreateElementView(UserTool userTool)
        {
            var itemGo = Instantiate(ElementPrefab, ElementGrid.transform);
            var itemView = itemGo.GetComponent<ToolElementView>();
            itemView.Init(userTool);
            return itemView;
        }

        public void UpdateNewIcon(string toolType)
        {
            // First throws InvalidOperationException if no button has this tool type, for example
            // before the first Init has built the list.
            _buttonList.First(x => x.UserToolSpot.ToolType == toolType).UpdateNewIcon();
        }

        public override void Close()
        {   
            // Element subscriptions are cleared before base.Close, and the HUD upgrade notice is
            // refreshed afterwards.
            foreach (var elementView in _elementList)
            {
                elementView.ClearDisposables();
            }
            
            base.Close();

            ViewManager.HUDView.RefreshNewUpgradeNotice();
        }

        public override void OnCloseButtonClick()
        {
           base.OnCloseButtonClick();
            // After the base close handling, the HUD's "Kitchen" menu is toggled with true.
            ViewManager.HUDView.ToggleMenu("Kitchen", true);
        }

        public override void RefreshLanguage()
        {
            foreach (var elementView in _elementList)
            {
                elementView.RefreshLanguage();
            }
            
            base.RefreshLanguage();
        }
    }
}
