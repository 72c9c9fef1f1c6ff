// Stand-in for the in-app purchase wrapper over the store: there is no store, so every purchase
// ends in PurchaseFailCB, a restore answers false and no product has a store price. Only a test
// calls CompletePurchase, to check what a paid purchase grants.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.External.InAppPurchase
{
	public class IAPManager
	{
		public enum IAPType
		{
			Consumable,
			NonConsumable
		}

		public class IAPItem
		{
			public string ProductId;
			public string GoogleSku;
			public IAPType Type;
		}

		public event Action<string, string, string> PurchaseSuccessCB;
		public event Action<Product> PurchaseSuccessDetailCB;
		public event Action<string, string> PurchaseFailCB;

		List<IAPItem> _items = new List<IAPItem>();

		public void Init(List<IAPItem> items, string androidKey)
		{
			_items = items;
			Debug.Log("iap: " + items.Count + " products, no store available");
		}

		public void Purchase(string productId)
		{
			string reason = _items.Any(x => x.ProductId == productId) ? "PurchasingUnavailable" : "ProductUnavailable";
			Debug.Log("iap: purchase " + productId + " failed: " + reason);
			if (PurchaseFailCB != null)
				PurchaseFailCB(productId, reason);
		}

		/// <summary>A paid purchase, for tests only: raises the success callbacks.</summary>
		public void CompletePurchase(string productId)
		{
			Debug.Log("iap: purchase " + productId + " paid");
			if (PurchaseSuccessCB != null)
				PurchaseSuccessCB(productId, "test_transaction", string.Empty);
			if (PurchaseSuccessDetailCB != null)
				PurchaseSuccessDetailCB(new Product(productId));
		}

		public void RestorePurchases(Action<bool> callback)
		{
			Debug.Log("iap: restore failed, no store available");
			if (callback != null)
				callback(false);
		}

		public string GetProductLocalizedString(string productId)
		{
			return string.Empty;
		}
	}
}
