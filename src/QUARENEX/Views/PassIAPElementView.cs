/*
 * Shows one buyable pack row for a single SKU. Init looks up the store product and fills in its
 * icon, localized name and price, and the buy button sends that product's SKU to IAPService. Init
 * must run before a buy click, since _storeProduct is set only there.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using QUARENEX.Models;
using QUARENEX.Business;
using QUARENEX.Services;
using DG.Tweening;

namespace QUARENEX.Views
{
    public class PassIAPElementView : BaseElementView
    {
        StoreProduct _storeProduct;

        public Image StoreProductIcon;
        public Text StoreProductNameText;
        public Text StoreProductPriceText;

        public void Init(string sku)
        {
            UpdateScrollRect();

            _storeProduct = UserService.GetStoreProductBySku(sku);

            StoreProductIcon.sprite = ViewManager.UIAtlas.GetSprite(_storeProduct.Icon);
            StoreProductNameText.text = UserService.GetOtherText("StoreProductName", _storeProduct.StoreProductId);

            string productLocalizedPrice = UserService.IAPService.GetProductLocalizedString(_storeProduct.Sku);
            // If the store gives no localized price, the USDText template is filled with
            // PurchaseCost.
            StoreProductPriceText.text = productLocalizedPrice != string.Empty ? productLocalizedPrice : string.Format(UserService.GetUIText("USDText"), _storeProduct.PurchaseCost);            
        }
        
        public void OnBuyButtonClick()
        {
            Melsatra.SC.Resolve<IAPService>().Purchase(_storeProduct.Sku);
        }
    }
}
