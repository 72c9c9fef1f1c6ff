/*
 * One offer cell in the not-enough-gems panel. Init stores a store product, shows the amount of
 * the first reward in its reward group, and labels the buy button with the store's localized price
 * or a formatted fallback. For IAP products, buying grants the reward directly when the cheat flag
 * is set; otherwise it starts a store purchase guarded by a shared purchasing flag. Other products
 * spend in-game currency through ViewManager before granting the reward.
 */
using System.Linq;
using QUARENEX.Business;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Melsatra;

namespace QUARENEX.Views
{
	public class NotEnoughGemElementView : BaseUIView
	{
		private StoreProduct _storeProduct;
		private Reward _reward;
		
		/************* Inspector variables *************/
        public Image StoreProductIcon;
        public Text GemAmountText;
        public Text BuyIAPText;

		public NotEnoughGemElementView() {}

		public void Init(StoreProduct storeProduct) 
		{
			_storeProduct = storeProduct;
			// First() throws if the reward group is empty, so every product shown here needs at
			// least one reward.
			_reward = UserService.GetRewardList(_storeProduct.RewardGroup).First();
            
			StoreProductIcon.sprite = ViewManager.UIAtlas.GetSprite(storeProduct.Icon);
            StoreProductIcon.SetNativeSize();

			GemAmountText.text = Converters.ShortenNumberText(_reward.RewardAmount);

            BuyIAPText.gameObject.SetActive(true);
            string localizedString = UserService.IAPService.GetProductLocalizedString(_storeProduct.Sku);
            // An empty localized price falls back to the USD text template filled with
            // PurchaseCost.
            BuyIAPText.text = localizedString != string.Empty ? localizedString : string.Format(UserService.GetUIText("USDText"), _storeProduct.PurchaseCost);
		}

		public void OnBuyButtonClick()
		{
			SoundManager.PlayButtonGeneral();

			if (_storeProduct.PurchaseType == "IAP")
			{
				if (UserService.CheatBuyIAP)
				{
					UserService.UpdatePurchaseCount(_storeProduct.StoreProductId);
					UserService.EarnRewardGroup(_storeProduct.RewardGroup, false);

					ViewManager.EarnPanelView.Init(_storeProduct);
				}
				else if (!ViewManager.StoreProductPanelView.IsPurchasing)
				{
					ViewManager.StoreProductPanelView.IsPurchasing = true;
					
					SC.Resolve<Services.IAPService>().Purchase(_storeProduct.Sku);
				}
			}
			else
			{
				// PurchaseCost is truncated to int for currency purchases. For example, 9.9
				// becomes 9.
				ViewManager.CheckCanSpendCurrency(_storeProduct.PurchaseType, (int)(_storeProduct.PurchaseCost), 
				() => {
					UserService.SpendCurrency(_storeProduct.PurchaseType, (int)(_storeProduct.PurchaseCost));
					UserService.UpdatePurchaseCount(_storeProduct.StoreProductId);
					UserService.EarnRewardGroup(_storeProduct.RewardGroup, false);

					ViewManager.EarnPanelView.Show(true);
					ViewManager.EarnPanelView.Init(_storeProduct);
				});
			}
		}
	}
}
