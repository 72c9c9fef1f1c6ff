/*
 * Renders one shop slot and runs its purchase flow. Init stores the slot, and UpdateUI decides
 * visibility, which of the locked, ingredient and sold containers show, and how the price is
 * displayed. OnBuyButtonClick checks the slot and the ingredient capacity, then opens
 * ShopSlotPanelView with a callback that buys the ingredient, shows the earn panel and redraws
 * this slot.
 */
namespace QUARENEX.Views
{
    using QUARENEX.Business;
    using UnityEngine;
    using UnityEngine.UI;

    public class ShopBuyElementView : BaseElementView
    {
        #region Properties

        public UserShopSlot UserShopSlot { get; set; }

        #endregion Properties

        #region Variables
        public Button BuyButton;
        public Image SlotBackground;
        public GameObject IngredientContainer;
        public Image IngredientIcon;
        public Text QuantityText;
        public Text OwnedQuantityText;
        public GameObject EventIcon;
        public Image CurrencyIcon;
        public Text CurrencyAmountText;
        public Text VideoText;
        public Text FreeText;
        public GameObject SoldContainer;
        public Image SoldIngredientIcon;
        public GameObject LockedContainer;
        public Text UnlockDinerLevelText;
        #endregion Variables

        #region Unity Method

        #endregion Unity Method

        #region Public Method
        public void Init(UserShopSlot userShopSlot)
        {
            UserShopSlot = userShopSlot;
            UpdateUI();
        }

        public void UpdateUI()
        {
            // Visibility comes first: a null slot hides the element and skips the rest, and an
            // unlocked slot is shown.
            if (UserShopSlot != null)
            {
                if (UserShopSlot.IsUnlocked)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    // A locked slot shows only when the slot numbered one below exists and is
                    // unlocked. With slots 1 to 3 unlocked and 4 and 5 locked, slot 4 appears with
                    // its level requirement and slot 5 stays hidden.
                    UserShopSlot prevSlot = UserService.GetUserShopSlot(UserShopSlot.Slot - 1);
                    gameObject.SetActive(prevSlot != null && prevSlot.IsUnlocked);
                }
            }
            else
            {
                gameObject.SetActive(false);
            }

            // The locked overlay shows for a locked slot, the ingredient view while a config
            // exists and is not purchased, and the sold view once it is purchased. BuyButton is
            // enabled under the same condition as the ingredient view.
            if (UserShopSlot != null)
            {
                LockedContainer.SetActive(!UserShopSlot.IsUnlocked);
                IngredientContainer.SetActive(UserShopSlot.ShopBuyConfig != null && !UserShopSlot.Purchased);
                SoldContainer.SetActive(UserShopSlot.ShopBuyConfig != null && UserShopSlot.Purchased);
                BuyButton.enabled = UserShopSlot.ShopBuyConfig != null && !UserShopSlot.Purchased;

                if (UserShopSlot.IsUnlocked)
                {
                    if (UserShopSlot.ShopBuyConfig != null)
                    {
                        UserIngredient userIngredient = UserService.GetUserIngredient(UserShopSlot.ShopBuyConfig.IngredientId);
                        // Both icons share the ingredient sprite, so the sold view shows the same
                        // item.
                        IngredientIcon.sprite = SoldIngredientIcon.sprite = ViewManager.UIAtlas.GetSprite(userIngredient.Ingredient.Icon);
                        QuantityText.text = "x" + UserShopSlot.ShopBuyConfig.Quantity;
                        OwnedQuantityText.text = userIngredient.Quantity.ToString();
                        // An EventId above 0 switches to the event background and shows EventIcon.
                        if (UserShopSlot.ShopBuyConfig.EventId > 0)
                        {
                            SlotBackground.sprite = ViewManager.UIAtlas.GetSprite("shop_button_box_event");
                            EventIcon.SetActive(true);
                        }
                        else
                        {
                            SlotBackground.sprite = ViewManager.UIAtlas.GetSprite("shop_button_box_normal");
                            EventIcon.SetActive(false);
                        }
                        switch (UserShopSlot.ShopBuyConfig.UnlockType)
                        {
                            case "Coin":
                            case "Gem":
                            case "Cash":
                                VideoText.gameObject.SetActive(false);
                                // A currency price of 0 shows FreeText. Otherwise the icon name is
                                // built from the lowercased type, e.g. "Gem" gives "icon_gem", and
                                // the amount is shortened by Converters.ShortenNumberText.
                                if (UserShopSlot.ShopBuyConfig.UnlockRequireAmount > 0)
                                {
                                    FreeText.gameObject.SetActive(false);
                                    CurrencyAmountText.gameObject.SetActive(true);
                                    CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + UserShopSlot.ShopBuyConfig.UnlockType.ToLower());
                                    CurrencyAmountText.text = Converters.ShortenNumberText(UserShopSlot.ShopBuyConfig.UnlockRequireAmount);
                                }
                                else
                                {
                                    FreeText.gameObject.SetActive(true);
                                    CurrencyAmountText.gameObject.SetActive(false);
                                }
                                break;
                            // Video slots show only VideoText; any other UnlockType leaves these
                            // labels as they were.
                            case "Video":
                                CurrencyAmountText.gameObject.SetActive(false);
                                FreeText.gameObject.SetActive(false);
                                VideoText.gameObject.SetActive(true);
                                break;
                        }
                    }
                }
                else
                {
                    // LevelText2 is used as a format string, with the slot's UnlockDinerLevel
                    // filling {0}.
                    UnlockDinerLevelText.text = string.Format(UserService.GetUIText("LevelText2"), UserShopSlot.ShopSlot.UnlockDinerLevel);
                }
            }
        }

        public void OnBuyButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // Returns early for slots with no config or already purchased, so repeated clicks do
            // nothing.
            if (UserShopSlot.ShopBuyConfig == null)
                return;
            if (UserShopSlot.Purchased)
                return;

            // With no room for more ingredients, the full panel opens instead of the confirmation.
            if (!UserService.CanEarnIngredient())
            {
                ViewManager.IngredientFullPanelView.Show(true);
                ViewManager.IngredientFullPanelView.Init();
                return;
            }

            // Init hands the slot and the confirm callback to ShopSlotPanelView before it is
            // shown. The callback checks ShopBuyConfig again because it runs later, then buys,
            // shows the earned ingredient and quantity, and calls UpdateUI so this element redraws
            // from the updated slot.
            ViewManager.ShopSlotPanelView.Init(UserShopSlot, delegate
            {
                if(UserShopSlot.ShopBuyConfig != null)
                {
                    UserService.BuyIngredient(UserShopSlot);
                    Ingredient ingredient = UserService.GetIngredient(UserShopSlot.ShopBuyConfig.IngredientId);
                    ViewManager.EarnPanelView.Show(true);
                    ViewManager.EarnPanelView.Init(ingredient, UserShopSlot.ShopBuyConfig.Quantity);
                    UpdateUI();
                }
            });
            ViewManager.ShopSlotPanelView.Show(true);
        }

        #endregion Pulbic Method
    }
}
