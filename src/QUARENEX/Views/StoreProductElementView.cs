/*
 * A store row for a product with one displayed reward: its icon at native size, the first reward's
 * shortened amount and a localized price. The buy handler splits on PurchaseType. IAP products are
 * granted directly under the cheat flag or bought through the IAP service behind the shared
 * IsPurchasing flag. Any other purchase type is treated as a currency, and its cost is spent in a
 * callback from ViewManager.CheckCanSpendCurrency before the rewards are granted.
 */
namespace QUARENEX.Views
{
    using QUARENEX;
    using QUARENEX.Business;
    using QUARENEX.Services;
    using Melsatra;
    using System;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    public class StoreProductElementView : BaseElementView
    {
        private StoreProduct _storeProduct;
        /// <summary>
        /// Only the first reward of the group is kept; Init fills it and the amount display uses
        /// it.
        /// </summary>
        private QUARENEX.Business.Reward _reward;
        public Image StoreProductIcon;
        public Text ProductAmountText;
        public Text BuyIAPText;

        public void Init(StoreProduct storeProduct)
        {
            this.UpdateScrollRect();
            this._storeProduct = storeProduct;
            // First throws when the reward group is empty, so every product listed here needs at
            // least one reward.
            this._reward = UserService.GetRewardList(this._storeProduct.RewardGroup).First<QUARENEX.Business.Reward>();
            this.StoreProductIcon.sprite = ViewManager.UIAtlas.GetSprite(storeProduct.Icon);
            this.StoreProductIcon.SetNativeSize();
            this.ProductAmountText.text = Converters.ShortenNumberText(this._reward.RewardAmount);
            ViewManager.UpdateCurrencyText(this.ProductAmountText, this._reward.RewardType);
            this.Resubscribe();
        }

        public void Resubscribe()
        {
            var localizedPrice = UserService.IAPService.GetProductLocalizedString(this._storeProduct.Sku);
            // An empty localized price falls back to the USDText format filled with PurchaseCost.
            this.BuyIAPText.text = (localizedPrice != string.Empty) ? localizedPrice : string.Format(UserService.GetUIText("USDText"), this._storeProduct.PurchaseCost);
        }

        public void UpdateShowState(bool forceShow = false)
        {
            if (forceShow)
            {
                this.gameObject.SetActive(true);
            }
            else
            {
                // Below 0.6 width over height, for example 0.5625 for 1080x1920, IPhoneShow
                // applies; at or above it, IPadShow applies.
                if (Camera.main.aspect < 0.6f)
                {
                    this.gameObject.SetActive(this._storeProduct.IPhoneShow);
                }
                else
                {
                    this.gameObject.SetActive(this._storeProduct.IPadShow);
                }
            }
        }

        public void OnBuyButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Only the exact value "IAP" goes through the IAP service; any other PurchaseType is
            // passed on as the currency to spend.
            if (this._storeProduct.PurchaseType == "IAP")
            {
                if (UserService.CheatBuyIAP)
                {
                    UserService.UpdatePurchaseCount(this._storeProduct.StoreProductId);
                    UserService.EarnRewardGroup(this._storeProduct.RewardGroup, false);
                    ViewManager.EarnPanelView.Init(this._storeProduct);
                }
                else if (!ViewManager.StoreProductPanelView.IsPurchasing)
                {
                    // The shared flag is set before Purchase so repeated taps start no second
                    // purchase.
                    ViewManager.StoreProductPanelView.IsPurchasing = true;
                    SC.Resolve<IAPService>().Purchase(this._storeProduct.Sku);
                }
            }
            else
            {
                // The same int-cast PurchaseCost is both checked and spent. Inside the callback
                // the currency is spent before the count is updated and the rewards are granted,
                // and the earn panel is shown before it is initialised with this product.
                ViewManager.CheckCanSpendCurrency(this._storeProduct.PurchaseType, (int)this._storeProduct.PurchaseCost, new Action(() =>
                {
                    UserService.SpendCurrency(this._storeProduct.PurchaseType, (int)this._storeProduct.PurchaseCost);
                    UserService.UpdatePurchaseCount(this._storeProduct.StoreProductId);
                    UserService.EarnRewardGroup(this._storeProduct.RewardGroup, false);
                    ViewManager.EarnPanelView.Show();
                    ViewManager.EarnPanelView.Init(this._storeProduct);
                }));
            }
        }
    }
}
