/*
 * Displays one tool slot in the gacha recipe panel. Init hides the element until UpdateToolSpot
 * receives a spot. Binding a spot subscribes to its Tool property, fills the animator, name, gacha
 * time and new icon, and greys the slot when the user has no tool of that type. Selection goes to
 * the parent through SelectUserToolSpot, on a click or when the bound Tool changes.
 * UpdateSelectedState, given the currently selected spot, swaps the button sprite and the selected
 * container.
 */
using Melsatra;

using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;

using QUARENEX.Business;

namespace QUARENEX.Views
{
    public class GachaRecipeToolElementView : BaseElementView
    {
        /// <summary>
        /// Set by Init. OnToolChanged and OnSelectButtonClick both call into it, so Init must run
        /// before either.
        /// </summary>
        private GachaRecipePanelView _parent = null;

        public GameObject SelectedContainer;
        public Image SelectButtonBackground;
        public GameObject NotAvailableBlock;

        public Text ToolTypeText;
        public ToolAnimator ToolAnimator;
        public GameObject NewIcon;
        public Text ToolText;
        public Text TimeText;

        public UserToolSpot UserToolSpot { get; set; }

        /// <summary>
        /// Cached once per UpdateToolSpot and not refreshed on Tool changes. It gates
        /// OnSelectButtonClick.
        /// </summary>
        private bool _hasAvailableTool = false;
        private bool _selected = false;

        public void Init(GachaRecipePanelView parent)
        {
            this._parent = parent;
            this.UpdateToolSpot(null);
        }

        public void UpdateToolSpot(UserToolSpot userToolSpot)
        {
            // Drops the subscription to any previously bound spot, so that spot's Tool changes
            // stop reaching this element.
            this.ClearDisposables();

            this.gameObject.SetActive(userToolSpot != null);

            if(userToolSpot != null)
            {
                this.UserToolSpot = userToolSpot;

                // OnToolChanged casts its argument to bool, and the true given here makes a later
                // Tool change also select this spot in the parent.
                this.AddDisposable(
                    PropertyWeakSubscription.Subscribe<UserToolSpot, Tool>(this.UserToolSpot,
                                                                            () => this.UserToolSpot.Tool,
                                                                            this.OnToolChanged,
                                                                            true));

                // The first refresh passes false, so binding a spot never selects it by itself.
                this.OnToolChanged(false);

                this._hasAvailableTool = UserService.HasAvailableTool(this.UserToolSpot.ToolType);

                this.NotAvailableBlock.SetActive(!this._hasAvailableTool);
                this.ToolAnimator.SkeletonGraphic.color = this._hasAvailableTool ? Color.white : Color.grey;

                // The key is the tool type's string form with "Text" appended, so a type X looks
                // up "XText".
                ToolTypeText.text = UserService.GetUIText(this.UserToolSpot.ToolType + "Text");
            }

            RefreshLanguage();
            
        }

        public void OnToolChanged(object updateSelected)
        {
            this.ToolAnimator.Init(UserToolSpot.Tool, "UIIdle", true);

            this.ToolText.text = UserService.GetOtherText("ToolName", this.UserToolSpot.ToolId);
            var userTool = UserService.GetUserTool(this.UserToolSpot.ToolId);
            this.TimeText.text =  Converters.UnitTimerText(UserService.GetUserToolGachaTime(userTool), true, 2);

            this.NewIcon.gameObject.SetActive(UserService.HasNewUnlockedTool(this.UserToolSpot.ToolType));

            // The argument must be a boxed bool; null or any other type makes the cast throw.
            if ((bool)updateSelected)
            {
                this._parent.SelectUserToolSpot(this.UserToolSpot);
            }
        }

        public void UpdateSelectedState(UserToolSpot userToolSpot)
        {
            // An element with no bound spot is never selected, even when null is passed in.
            this._selected = this.UserToolSpot != null && this.UserToolSpot == userToolSpot;

            this.SelectButtonBackground.sprite = this._selected ?
                                            ViewManager.UIAtlas.GetSprite("cook_button_tool_green") :
                                            ViewManager.UIAtlas.GetSprite("cook_button_tool");

            this.SelectedContainer.SetActive(this._selected);
        }

        public void OnSelectToolButtonClick()
        {
        }

        public void OnSelectButtonClick()
        {
            if (!this._hasAvailableTool)
            {
                return;
            }

            // A second click on the already selected slot goes to OnSelectToolButtonClick instead
            // of re-selecting, so no sound plays and the parent is not called again.
            if(this._selected)
            {
                this.OnSelectToolButtonClick();
            }
            else
            {
                SoundManager.PlayButtonGeneral();
                this._parent.SelectUserToolSpot(this.UserToolSpot);
            }
            
        }

    }
}
