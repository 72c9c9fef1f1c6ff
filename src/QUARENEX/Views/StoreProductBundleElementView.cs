/*
 * A store row for a bundle product. Init caches the product and fills three reward icons and
 * shortened amounts, then calls Resubscribe for the name and price; the store panel calls
 * Resubscribe again on every open. UpdateShowState either forces the row visible or picks
 * visibility from the screen aspect. Buying grants rewards directly in the editor or under the
 * cheat flag, and otherwise starts an IAP purchase guarded by the store panel's IsPurchasing flag.
 */
namespace QUARENEX.Views
{
    using QUARENEX;
    using QUARENEX.Business;
    using QUARENEX.Services;
    using Melsatra;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class StoreProductBundleElementView : BaseElementView
    {
        /// <summary>
        /// Set in Init; Resubscribe, UpdateShowState and the buy handler all read it, so they need
        /// Init first.
        /// </summary>
        private StoreProduct _storeProduct;
        public Text StoreProductNameText;
        public List<Image> RewardIconList;
        public List<Text> RewardAmountTextList;
        public Text BuyIAPText;

        public void Init(StoreProduct storeProduct)
        {
            this.UpdateScrollRect();
            this._storeProduct = storeProduct;
            var RewardList = UserService.GetRewardList(storeProduct.RewardGroup);
            // The loop reads RewardList[0] to [2], so the reward group needs at least three
            // rewards; icons are named "icon_" plus the lowercased reward type.
            for (int i = 0; i < 3; i++)
            {
                this.RewardIconList[i].sprite = ViewManager.UIAtlas.GetSprite("icon_" + RewardList[i].RewardType.ToLower());
                this.RewardAmountTextList[i].text = Converters.ShortenNumberText(RewardList[i].RewardAmount);
                ViewManager.UpdateCurrencyText(this.RewardAmountTextList[i], RewardList[i].RewardType);
            }
            this.Resubscribe();
        }

        public void Resubscribe()
        {
            this.StoreProductNameText.text = UserService.GetOtherText("StoreProductName", this._storeProduct.StoreProductId);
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
                // The aspect is width over height: 1080x1920 gives 0.5625, so IPhoneShow applies,
                // while 1536x2048 gives 0.75, so IPadShow applies.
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
            // In the editor or under the cheat flag, the purchase count is updated, the reward
            // group is granted and the earn panel is shown for this product, all without the IAP
            // service.
            if (Application.isEditor || UserService.CheatBuyIAP)
            {
                UserService.UpdatePurchaseCount(this._storeProduct.StoreProductId);
                UserService.EarnRewardGroup(this._storeProduct.RewardGroup, false);
                ViewManager.EarnPanelView.Show();
                ViewManager.EarnPanelView.Init(this._storeProduct);
            }
            else if (!ViewManager.StoreProductPanelView.IsPurchasing)
            {
                // The shared flag is set before Purchase so a second tap cannot start another
                // purchase.
                ViewManager.StoreProductPanelView.IsPurchasing = true;
                SC.Resolve<IAPService>().Purchase(this._storeProduct.Sku);
            }
        }
    }
}
