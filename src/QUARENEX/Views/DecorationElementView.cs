/*
 * Renders one row of a decoration list for a single user customization: its icon, name,
 * description, price or lock reason, and its event, new and equipped markers. Init sets the layout
 * and sprites that depend only on the customization. Resubscribe then fills the texts and binds
 * weak subscriptions to IsUnlocked and IsNew, so the currency container and new badge follow later
 * changes. The owning panel reuses rows by calling Init with another customization, and calls
 * UpdateEquippedState when the equipped id changes. A click equips an unlocked item or opens the
 * buy panel for a locked one.
 */
using QUARENEX.Business;
using QUARENEX.Models;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views

{
    public class DecorationElementView : BaseElementView

    {
        public Button DecorationButton;
        public Image EquippedBackground;
        public Image DecorationIcon;
        public Text DecorationNameText;
        public GameObject NewIcon;
        public GameObject SkillIcon;
        public Text DecorationDescriptionText;
        public GameObject CurrencyContainer;
        public Image CurrencyIcon;
        public Text CurrencyText;
        public GameObject LockedContainer;
        public Image LockedDecorationIcon;
        public Text LockedDecorationNameText;
        public Text LockedText;

        public GameObject EventFrame;
        public Image EventIcon;

        /// <summary>
        /// _equipped is written by UpdateEquippedState and read by UpdateDecorationButton. The two
        /// description fields hold the description's position and size as they were on the first
        /// Init.
        /// </summary>
        private bool _equipped;
        private bool _descriptionLayoutSaved;
        private Vector2 _descriptionPosition;
        private Vector2 _descriptionSize;

        public UserCustomization UserCustomization { get; set; }

        public void Init(UserCustomization userCustomization)
        {
            UpdateScrollRect();

            UserCustomization = userCustomization;

            // Without a bonus the skill icon is hidden and the description moves left and widens
            // to 340 to fill its space; a reused row that has a bonus gets its first layout back.
            var descriptionRect = DecorationDescriptionText.GetComponent<RectTransform>();
            // The layout is captured only on the first Init, before the no-bonus branch can
            // overwrite the rect. Saving it on every call would record the shrunken layout of a
            // reused row.
            if (!_descriptionLayoutSaved)
            {
                _descriptionPosition = descriptionRect.anchoredPosition;
                _descriptionSize = descriptionRect.sizeDelta;
                _descriptionLayoutSaved = true;
            }
            if (string.IsNullOrEmpty(UserCustomization.Customization.BonusType))
            {
                SkillIcon.gameObject.SetActive(false);
                descriptionRect.anchoredPosition = new Vector2(10, -62);
                descriptionRect.SetWidth(340);
            }
            else
            {
                SkillIcon.gameObject.SetActive(true);
                descriptionRect.anchoredPosition = _descriptionPosition;
                descriptionRect.sizeDelta = _descriptionSize;
            }

            if (UserCustomization.Customization.UnlockType == "Event")
            {
                EventFrame.SetActive(true);
                // The event icon name is "icon_event_" followed by the unlock reference id.
                EventIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_event_" + UserCustomization.Customization.UnlockReferenceId);
            }
            else
            {
                EventFrame.SetActive(false);
            }

            // The unlocked and locked views share one sprite.
            DecorationIcon.sprite = LockedDecorationIcon.sprite = ViewManager.GetCustomizationSprite(userCustomization.CustomizationId);

            Resubscribe();
        }

        public void Resubscribe()
        {
            // Drops the previous customization's subscriptions before binding new ones, so a
            // reused row stops reacting to the item it showed before.
            ClearDisposables();

            DecorationNameText.text = LockedDecorationNameText.text = UserService.GetOtherText("CustomizationName", UserCustomization.CustomizationId);
            DecorationDescriptionText.text = ViewManager.GetCustomizationDescription(UserCustomization);

            AddDisposable(PropertyWeakSubscription.Subscribe(UserCustomization,
                                                             () => UserCustomization.IsUnlocked,
                                                             OnIsUnlockedChanged));
            // Each handler is called once right after subscribing, so the row matches the current
            // state and not only later changes.
            OnIsUnlockedChanged();

            AddDisposable(PropertyWeakSubscription.Subscribe(UserCustomization,
                                                             () => UserCustomization.IsNew,
                                                             OnIsNewChanged));
            OnIsNewChanged();

            // Must run after OnIsUnlockedChanged, because the Event and FBInvite cases hide the
            // currency container that handler may have just shown.
            switch (UserCustomization.Customization.UnlockType)
            {
                case "Coin":
                case "Gem":
                case "Cash":
                    CurrencyText.text = UserCustomization.Customization.UnlockCurrencyAmount.ShortenNumberText();
                    CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + UserCustomization.Customization.UnlockType.ToLower());
                    ViewManager.UpdateCurrencyText(CurrencyText, UserCustomization.Customization.UnlockType);

                    // Currency items show the lock only while the diner level is below the unlock
                    // level and the item is still locked. For example, with unlock level 5 the
                    // lock shows at level 3 but not at level 5. The icon name uses the lowercased
                    // type, so "Gem" gives "icon_gem".
                    LockedContainer.gameObject.SetActive(UserService.UserData.DinerLevel < UserCustomization.Customization.UnlockDinerLevel && !UserCustomization.IsUnlocked);
                    LockedText.text = string.Format(UserService.GetUIText("ReachLevelText"), UserCustomization.Customization.UnlockDinerLevel);
                    break;

                case "Event":
                    LockedContainer.gameObject.SetActive(!UserCustomization.IsUnlocked);
                    // Event items choose between the pack text and the plain locked text; both are
                    // formatted with the event's localized name.
                    if (UserService.IsEventPackCustomization(UserCustomization.Customization))
                    {
                        LockedText.text = string.Format(UserService.GetUIText("EventIAPLockedText"), UserService.GetOtherText("EventName", UserCustomization.Customization.UnlockReferenceId));
                    }
                    else
                    {
                        LockedText.text = string.Format(UserService.GetUIText("EventLockedText"), UserService.GetOtherText("EventName", UserCustomization.Customization.UnlockReferenceId));
                    }
                    
                    CurrencyContainer.gameObject.SetActive(false);
                    break;

                case "FBInvite":
                    LockedContainer.gameObject.SetActive(!UserCustomization.IsUnlocked);
                    LockedText.text = UserService.GetUIText("FBInviteLockedText");

                    CurrencyContainer.gameObject.SetActive(false);
                    break;
    
                // Other unlock types never show the lock, and the currency container keeps
                // whatever OnIsUnlockedChanged set.
                default:
                    LockedContainer.gameObject.SetActive(false);
                    break;
            }
        }

        public void UpdateEquippedState(int customizationId)
        {
            // A row counts as equipped when its id equals the given id; the owning panel passes
            // the spot's current id to every row.
            _equipped = UserCustomization.CustomizationId == customizationId;
            EquippedBackground.sprite = _equipped ? ViewManager.UIAtlas.GetSprite("button_brown_select") : ViewManager.UIAtlas.GetSprite("button_brown_frame");

            UpdateDecorationButton();
        }

        public void OnIsUnlockedChanged()
        {
            CurrencyContainer.gameObject.SetActive(!UserCustomization.IsUnlocked);
        }

        public void OnIsNewChanged()
        {
            // The new badge also needs the unlock level reached. An item with unlock level 5 stays
            // unbadged at level 4 even while IsNew is true.
            NewIcon.gameObject.SetActive(UserCustomization.IsNew && UserCustomization.Customization.UnlockDinerLevel <= UserService.UserData.DinerLevel);
            UpdateDecorationButton();
        }

        private void UpdateDecorationButton()
        {
            // The equipped row is disabled unless it still shows the new badge, which keeps it
            // clickable so a tap can still reach ReadUserCustomization.
            DecorationButton.enabled = !_equipped || NewIcon.gameObject.activeSelf;
        }

        public void OnDecorationButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Every click reads the item and refreshes the HUD notice first. After that, an
            // unlocked item that is already equipped gets nothing more, and a locked one
            // initializes the buy panel before showing it.
            UserService.ReadUserCustomization(UserCustomization);
            ViewManager.HUDView.RefreshNewCustomizationNotice();

            if (UserCustomization.IsUnlocked)
            {
                if (!_equipped)
                {
                    UserService.AssignUserCustomization(UserCustomization);
                }
            }
            else
            {
                ViewManager.BuyCustomizationPanelView.Init(UserCustomization);
                ViewManager.BuyCustomizationPanelView.Show(true);
            }
        }
    }
}
