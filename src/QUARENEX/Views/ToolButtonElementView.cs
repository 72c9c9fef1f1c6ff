/*
 * A tool-type tab in the tool panel showing the type's icon, a selected or grey background and a
 * new marker. Clicking it moves the tutorial from the type-button step to the tool-element step
 * when that step is active, then re-initialises the parent panel with this tab's spot.
 */
namespace QUARENEX.Views
{
    using QUARENEX;
    using QUARENEX.Business;
    using QUARENEX.Services;
    using Melsatra;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class ToolButtonElementView : BaseElementView
    {
        public QUARENEX.Business.UserToolSpot UserToolSpot;
        private ToolPanelView _parent;
        public Image Background;
        public Image ToolIcon;
        public Image NewIcon;
        private bool _selected;

        public void Init(ToolPanelView parent, QUARENEX.Business.UserToolSpot userToolSpot)
        {
            this._parent = parent;
            this.UserToolSpot = userToolSpot;
            // The icon name is "icon_tool_" plus the lowercased ToolType.
            this.ToolIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_tool_" + this.UserToolSpot.ToolType.ToLower());
            this.UpdateSelectedState();
            this.UpdateNewIcon();
        }

        public void UpdateSelectedState(QUARENEX.Business.UserToolSpot userToolSpot = null)
        {
            // Selected only when the given spot equals this tab's spot; the default null leaves
            // the tab unselected, which is how Init draws it.
            this._selected = this.UserToolSpot == userToolSpot;
            this.Background.sprite = this._selected ? ViewManager.UIAtlas.GetSprite("button_tool_select") : ViewManager.UIAtlas.GetSprite("hud_button_grey_s");
        }

        public void UpdateNewIcon()
        {
            this.NewIcon.gameObject.SetActive(UserService.HasNewTool(this.UserToolSpot.ToolType));
        }

        public void OnToolButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Finishing ToolTypeButtonArrow and starting ToolElementArrow happens only while the
            // first step is active, so later clicks leave the tutorial alone.
            if (UserService.IsTutorialStarted("ToolTypeButtonArrow"))
            {
                UserService.CheckFinishTutorial("ToolTypeButtonArrow");
                UserService.CheckStartTutorial("ToolElementArrow");
            }
            this._parent.Init(this.UserToolSpot);
        }
    }
}
