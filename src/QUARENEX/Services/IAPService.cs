/*
 * Wraps IAPManager by building its product catalog from the user's store products and forwarding
 * purchase, restore and price-text requests to it. Callers register a success, a detailed-success
 * and a failure handler through the Add methods, and ClearAllDelegate unsubscribes them again.
 * Init must run first, because every other method uses the manager it creates.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Assets.External.InAppPurchase;
using UnityEngine.Purchasing;

namespace QUARENEX.Services
{
    public class IAPService
    {
        private IAPManager _iapManager;

        private Action<string, string, string> _purchaseSuccessAction;
        private Action<Product> _purchaseSuccessDetailAction;
        private Action<string, string> _purchaseFailAction;

        public void Init(UserService userService)
        {
            // Only the first call builds the catalog; later calls return without changing it.
            if (_iapManager != null)
                return;

            _iapManager = new IAPManager();

            List<IAPManager.IAPItem> iapItems = new List<IAPManager.IAPItem>();
            foreach (var product in userService.StoreProductList)
            {
                // Only products whose purchase type is "IAP" are registered, and the same Sku
                // serves as both the product id and the Google SKU.
                if (product.PurchaseType == "IAP")
                {
                    IAPManager.IAPItem item = new IAPManager.IAPItem();
                    item.ProductId = product.Sku;
                    item.GoogleSku = product.Sku;
                    item.Type = product.IsConsumable ? IAPManager.IAPType.Consumable : IAPManager.IAPType.NonConsumable;
                    iapItems.Add(item);
                }
            }


            _iapManager.Init(iapItems, ProjectApplicationDetails.CurrentDetails.AndroidIapKey);
        }

        public void Purchase(string productId)
        {
            _iapManager.Purchase(productId);
        }

        public void Restore(Action<bool> restoreCB)
        {
            _iapManager.RestorePurchases(restoreCB);
        }

        /// <summary>
        /// The handler is stored so that ClearAllDelegate can unsubscribe it later.
        /// </summary>
        public void AddPurchaseSuccessAction(Action<string, string, string> purchaseSuccessAction)
        {
            _purchaseSuccessAction = purchaseSuccessAction;
            _iapManager.PurchaseSuccessCB += _purchaseSuccessAction;
        }

        public void AddPurchaseSuccessDetailAction(Action<Product> purchaseSuccessDetailAction)
        {
            _purchaseSuccessDetailAction = purchaseSuccessDetailAction;
            _iapManager.PurchaseSuccessDetailCB += _purchaseSuccessDetailAction;
        }

        public void AddPurchaseFailAction(Action<string, string> purchaseFailAction)
        {
            _purchaseFailAction = purchaseFailAction;
            _iapManager.PurchaseFailCB += _purchaseFailAction;
        }

        /// <summary>
        /// Unsubscribes the handler most recently passed to each Add method and skips any that was
        /// never set.
        /// </summary>
        public void ClearAllDelegate()
        {
            if (_purchaseSuccessAction != null)
                _iapManager.PurchaseSuccessCB -= _purchaseSuccessAction;

            if (_purchaseSuccessDetailAction != null)
                _iapManager.PurchaseSuccessDetailCB -= _purchaseSuccessDetailAction;

            if (_purchaseFailAction != null)
                _iapManager.PurchaseFailCB -= _purchaseFailAction;
        }

        public string GetProductLocalizedString(string productId)
        {
            return _iapManager.GetProductLocalizedString(productId);
        }
    }
}
