/*
 * A row for one tool in the tool panel. Init caches the tool, sets the layout, event frame and
 * icons, then calls Resubscribe(null), which hides the row. Resubscribe with a spot shows the row
 * only when the spot's ToolType matches this tool's type. It then subscribes to IsUnlocked and
 * IsNew, sets the locked overlay, text and price for each unlock type, and moves locked rows to
 * the end. The button stays active while the tool is locked or marked new; a click marks the tool
 * read, refreshes notices and opens the buy panel for locked tools.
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

    public class ToolElementView : BaseElementView
    {
        public QUARENEX.Business.UserTool UserTool { get; set; }
        public Button ToolButton;
        public Image ToolIcon;

        public Text ToolNameText;
        public Image NewIcon;

        public Text ToolDescriptionText;
        public Text CookPeriodText;

        public GameObject CurrencyContainer;
        public Image CurrencyIcon;
        public Text CurrencyText;

        public GameObject LockedContainer;
        public Image LockedToolIcon;
        public Text LockedToolNameText;
        public Text LockedText;

        public GameObject EventFrame;
        public Image EventIcon;

        public void Init(QUARENEX.Business.UserTool userTool)
        {
            this.UpdateScrollRect();
            this.UserTool = userTool;

            // A tool with no skill type gets its description moved to (15, -48) with a width of
            // 340.
            if (string.IsNullOrEmpty(this.UserTool.Tool.ToolSkillType)) {
                var rt = this.ToolDescriptionText.GetComponent<RectTransform>();
                rt.anchoredPosition = new Vector2(15f, -48f);
                rt.SetWidth(340f);
            }

            if (this.UserTool.Tool.UnlockType == "Event") {
                this.EventFrame.SetActive(true);
                // The event icon name is "icon_event_" plus UnlockReferenceId.
                this.EventIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_event_" + this.UserTool.Tool.UnlockReferenceId.ToString());
            } else {
                this.EventFrame.SetActive(false);
            }

            // The normal and locked views share one sprite.
            this.ToolIcon.sprite = this.LockedToolIcon.sprite = ViewManager.UIAtlas.GetSprite(this.UserTool.Tool.Icon);
            // Null takes the hiding branch, so the row stays hidden until the panel passes a spot
            // of the matching type; the names and description are still set.
            this.Resubscribe(null);
        }

        public void Resubscribe(QUARENEX.Business.UserToolSpot userToolSpot)
        {
            // Earlier subscriptions are dropped on every call, including calls that hide the row,
            // so a hidden row no longer reacts to changes.
            this.ClearDisposables();
            if (userToolSpot != null && this.UserTool.Tool.ToolType == userToolSpot.ToolType)
            {
                this.gameObject.SetActive(true);
                this.CookPeriodText.text = Converters.UnitTimerText(UserService.GetUserToolGachaTime(this.UserTool), true, 2);

                this.ClearDisposables();
                // Each subscription is followed by a direct handler call so the row reflects the
                // current values at once.
                this.AddDisposable(PropertyWeakSubscription.Subscribe(this.UserTool, () => this.UserTool.IsUnlocked, this.OnIsUnlockedChanged));
                this.OnIsUnlockedChanged();
                this.AddDisposable(PropertyWeakSubscription.Subscribe(this.UserTool, () => this.UserTool.IsNew, this.OnIsNewChanged));
                this.OnIsNewChanged();

                switch (this.UserTool.Tool.UnlockType)
                {
                    case "Coin":
                    case "Gem":
                    case "Cash":
                        this.CurrencyText.text = Converters.ShortenNumberText(this.UserTool.Tool.UnlockRequireAmount);
                        this.CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + this.UserTool.Tool.UnlockType.ToLower());
                        // For a currency unlock, the overlay shows only while the diner level is
                        // below UnlockDinerLevel and the tool is still locked. For example, level
                        // 4 against an unlock level of 5 is locked; at level 5 the overlay hides
                        // while the price stays until the tool is bought.
                        this.LockedContainer.gameObject.SetActive((UserService.UserData.DinerLevel < this.UserTool.Tool.UnlockDinerLevel) && !this.UserTool.IsUnlocked);
                        this.LockedText.text = string.Format(UserService.GetUIText("ReachLevelText"), this.UserTool.Tool.UnlockDinerLevel);
                        break;

                    case "Event":
                        // Event and FBInvite locks depend only on IsUnlocked. Hiding the currency
                        // container here overrides what OnIsUnlockedChanged set just before,
                        // because the switch runs after the handlers.
                        this.LockedContainer.gameObject.SetActive(!this.UserTool.IsUnlocked);
                        if (UserService.IsEventPackTool(this.UserTool.Tool))
                        {
                            this.LockedText.text = string.Format(UserService.GetUIText("EventIAPLockedText"), UserService.GetOtherText("EventName", this.UserTool.Tool.UnlockReferenceId));
                        }
                        else
                        {
                            this.LockedText.text = string.Format(UserService.GetUIText("EventLockedText"), UserService.GetOtherText("EventName", this.UserTool.Tool.UnlockReferenceId));
                        }
                        this.CurrencyContainer.gameObject.SetActive(false);
                        break;
                    case "FBInvite":
                        this.LockedContainer.gameObject.SetActive(!this.UserTool.IsUnlocked);
                        this.LockedText.text = UserService.GetUIText("FBInviteLockedText");
                        this.CurrencyContainer.gameObject.SetActive(false);
                        break;
                    default:
                        // Any other unlock type locks by diner level alone, ignoring IsUnlocked.
                        this.LockedContainer.gameObject.SetActive((UserService.UserData.DinerLevel < this.UserTool.Tool.UnlockDinerLevel));
                        this.LockedText.text = string.Format(UserService.GetUIText("ReachLevelText"), this.UserTool.Tool.UnlockDinerLevel);
                        break;
                }

                if (this.LockedContainer.gameObject.activeSelf)
                {
                    // Locked rows move to the end of the layout; among several locked rows, the
                    // one resubscribed last ends up last.
                    this.GetComponent<RectTransform>().SetAsLastSibling();
                }
            }
            else
            {
                this.gameObject.SetActive(false);
            }

            // The name and description are set on both branches, so a hidden row still holds
            // current text.
            this.LockedToolNameText.text = this.ToolNameText.text = UserService.GetOtherText("ToolName", this.UserTool.ToolId);
            this.ToolDescriptionText.text = UserService.GetOtherText("ToolDescription", this.UserTool.ToolId);
        }

        public void OnIsUnlockedChanged()
        {
            // The price is shown only while the tool is locked.
            this.CurrencyContainer.gameObject.SetActive(!this.UserTool.IsUnlocked);
            this.UpdateToolButton();
        }

        public void OnIsNewChanged()
        {
            switch (this.UserTool.Tool.UnlockType)
            {
                case "Event":
                    // Event tools also need to be unlocked before the new marker shows; other
                    // types need only IsNew and the required diner level reached.
                    this.NewIcon.gameObject.SetActive(this.UserTool.IsNew && (this.UserTool.Tool.UnlockDinerLevel <= UserService.UserData.DinerLevel) && this.UserTool.IsUnlocked);
                    break;
                default:
                    this.NewIcon.gameObject.SetActive(this.UserTool.IsNew && (this.UserTool.Tool.UnlockDinerLevel <= UserService.UserData.DinerLevel));
                    break;
            }      
            this.UpdateToolButton();
        }

        private void UpdateToolButton()
        {
            // Unlocked tools that are not marked new get a disabled button. The check reads the
            // new marker's active state, so in Resubscribe the call from OnIsNewChanged, which
            // runs second, gives the final value.
            this.ToolButton.enabled = !this.UserTool.IsUnlocked || this.NewIcon.gameObject.activeSelf;
        }

        public void OnToolButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // The tool is marked read before the panel and HUD notices refresh, so those refreshes
            // run after the change.
            UserService.ReadUserTool(this.UserTool);
            ViewManager.ToolPanelView.UpdateNewIcon(this.UserTool.Tool.ToolType);
            ViewManager.HUDView.RefreshNewUpgradeNotice();

            // Only locked tools lead on to the buy panel, which is shown before it is initialised
            // with this tool.
            if (!this.UserTool.IsUnlocked)
            {
                if (UserService.IsTutorialStarted("ToolElementArrow"))
                {
                    UserService.CheckFinishTutorial("ToolElementArrow");
                }

                ViewManager.BuyToolPanelView.Show();
                ViewManager.BuyToolPanelView.Init(this.UserTool);
            }
        }
    }
}
