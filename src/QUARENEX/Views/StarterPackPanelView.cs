/*
 * Fills a starter-pack offer panel from the user's current starter pack: its name, one or two
 * featured tool or customization rewards, up to three currency rewards, a buy price and a
 * bundle-value price. Init captures the pack and splits its reward group into featured and
 * currency rewards. It then subscribes to the pack's action type and remaining time, so the timer
 * text keeps updating and the panel closes when the pack enters cooldown. Buying either grants the
 * pack directly under the cheat flag or starts an IAP purchase guarded by the store panel's shared
 * IsPurchasing flag.
 */
namespace QUARENEX.Views
{
    using DG.Tweening;
    using QUARENEX;
    using QUARENEX.Business;
    using QUARENEX.Services;
    using Melsatra;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    public class StarterPackPanelView : BasePanelView
    {
        /// <summary>
        /// Set in Init and read by every handler, so no handler may run before Init.
        /// </summary>
        private UserStarterPack _userStarterPack;
        public Text BundleNameText;
        public Text RemainTimeText;

        public GameObject SingleContainer;
        public Image SingleTopIcon;
        public PetAnimator SinglePetAnimator;
        public Text SingleDescriptionText;

        public GameObject DoubleContainer;
        public Image DoubleTopIcon1;
        public Image DoubleTopIcon2;
        public PetAnimator DoublePetAnimator1;
        public PetAnimator DoublePetAnimator2;
        public Text DoubleDescriptionText;

        public List<GameObject> CurrencyContainerList;
        public List<Text> CurrencyTypeTextList;
        public List<Image> CurrencyIconList;
        public List<Text> CurrencyAmountTextList;

        public Text BundleValueText;
        public Text BuyButtonText;

        public void Init()
        {
            // The reference is captured before ReadUserStarterPack is called, so the panel keeps
            // whichever object UserStarterPack held at this moment.
            this._userStarterPack = UserService.UserStarterPack;
            UserService.ReadUserStarterPack();

            this.BundleNameText.text = UserService.GetOtherText("StoreProductName", this._userStarterPack.StoreProduct.StoreProductId);

            var RewardList = UserService.GetRewardList(this._userStarterPack.StoreProduct.RewardGroup);
            // Tool and Customization rewards are featured at the top; Except then removes them
            // from the full list, so every other reward type counts as currency.
            var TopRewardList = RewardList.Where(x => x.RewardType == "Tool" || x.RewardType == "Customization").ToList();
            var CurrencyRewardList = RewardList.Except(TopRewardList).ToList();

            // Exactly one featured reward uses the single layout; any other count goes to the
            // double layout, which reads indexes 0 and 1, so that branch expects at least two
            // featured rewards and shows no third.
            if (TopRewardList.Count() == 1)
            {
                this.SingleContainer.SetActive(true);
                this.DoubleContainer.SetActive(false);
                this.UpdateTopReward(this.SingleTopIcon, this.SinglePetAnimator, TopRewardList[0]);
                this.SingleDescriptionText.text = UserService.GetOtherText("StoreProductDescription", this._userStarterPack.StoreProduct.StoreProductId);
            }
            else
            {
                this.SingleContainer.SetActive(false);
                this.DoubleContainer.SetActive(true);
                this.UpdateTopReward(this.DoubleTopIcon1, this.DoublePetAnimator1, TopRewardList[0]);
                this.UpdateTopReward(this.DoubleTopIcon2, this.DoublePetAnimator2, TopRewardList[1]);
                this.DoubleDescriptionText.text = UserService.GetOtherText("StoreProductDescription", this._userStarterPack.StoreProduct.StoreProductId);
            }

            // There are three fixed currency slots, and slot i is shown only when a currency
            // reward exists at index i. With two currency rewards, slots 0 and 1 fill and slot 2
            // is hidden; rewards past the third are not shown.
            for (int i = 0; i < 3; i++)
            {
                if (i < CurrencyRewardList.Count())
                {
                    this.CurrencyContainerList[i].SetActive(true);
                    this.CurrencyTypeTextList[i].text = UserService.GetUIText(CurrencyRewardList[i].RewardType + "Text");
                    // The sprite name comes from the lowercased reward type, for example "Coin"
                    // gives "store_product_coin".
                    this.CurrencyIconList[i].sprite = ViewManager.UIAtlas.GetSprite("store_product_" + CurrencyRewardList[i].RewardType.ToLower());
                    ViewManager.UpdateCurrencyText(this.CurrencyAmountTextList[i], CurrencyRewardList[i].RewardType);
                    // This assignment comes after UpdateCurrencyText, so the plain RewardAmount is
                    // the text content that remains.
                    this.CurrencyAmountTextList[i].text = CurrencyRewardList[i].RewardAmount.ToString();
                }
                else
                {
                    this.CurrencyContainerList[i].SetActive(false);
                }
            }

            var bundleValueStoreProduct = UserService.GetStoreProductBySku(this._userStarterPack.StoreProduct.BundleValueSku);
            var localizedPrice = UserService.IAPService.GetProductLocalizedString(this._userStarterPack.StoreProduct.Sku);
            // An empty localized string from the IAP service falls back to the USDText format
            // filled with PurchaseCost.
            this.BuyButtonText.text = (localizedPrice != string.Empty) ? localizedPrice : string.Format(UserService.GetUIText("USDText"), this._userStarterPack.StoreProduct.PurchaseCost);
            localizedPrice = UserService.IAPService.GetProductLocalizedString(bundleValueStoreProduct.Sku);
            // The bundle value is priced from a second product looked up by BundleValueSku; a
            // localized price uses StarterPackPanelText3, otherwise StarterPackPanelText2 is
            // filled with that product's PurchaseCost.
            this.BundleValueText.text = (localizedPrice != string.Empty) ? string.Format(UserService.GetUIText("StarterPackPanelText3"), localizedPrice) : string.Format(UserService.GetUIText("StarterPackPanelText2"), bundleValueStoreProduct.PurchaseCost);

            // Each subscription is followed by a direct handler call so the panel shows the
            // current values at once; if the pack is already in Cooldown, that first call closes
            // the panel while Init is still running.
            this.AddDisposable(PropertyWeakSubscription.Subscribe(this._userStarterPack, () => this._userStarterPack.ActionType, this.OnActionTypeChanged));
            this.OnActionTypeChanged();
            this.AddDisposable(PropertyWeakSubscription.Subscribe(this._userStarterPack, () => this._userStarterPack.ActionRemainTime, this.OnRemainTimeChanged));
            this.OnRemainTimeChanged();

            this.RefreshLanguage();
        }

        /// <summary>
        /// Keeps exactly one of the two objects active: a customization whose type is KitchenPet is
        /// shown through the pet animator in its "Ready" state, and every other reward is shown
        /// through the static icon.
        /// </summary>
        private void UpdateTopReward(Image topIcon, PetAnimator topPetAnimator, Reward reward)
        {
            if (reward.RewardType == "Customization" && UserService.GetCustomization(reward.RewardReferenceId).CustomizationType == "KitchenPet")
            {
                topIcon.gameObject.SetActive(false);
                topPetAnimator.gameObject.SetActive(true);
                topPetAnimator.Init(reward.RewardReferenceId, "Ready", true);
            }
            else
            {
                topIcon.gameObject.SetActive(true);
                topPetAnimator.gameObject.SetActive(false);
                this.UpdateTopIcon(topIcon, reward);
            }
        }

        /// <summary>
        /// Tool rewards use the tool's own Icon sprite name from the UI atlas, and Customization
        /// rewards use ViewManager's lookup; any other type leaves the sprite unchanged.
        /// </summary>
        public void UpdateTopIcon(Image icon, Reward reward)
        {
            switch (reward.RewardType)
            {
                case "Tool":
                    Tool tool = UserService.GetTool(reward.RewardReferenceId);
                    icon.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);
                    break;

                case "Customization":
                    icon.sprite = ViewManager.GetCustomizationSprite(reward.RewardReferenceId);
                    break;
            }
        }

        public void OnActionTypeChanged()
        {
            // Because this runs on every ActionType change, the panel closes as soon as the pack
            // switches to "Cooldown", even while it is open.
            if (this._userStarterPack.ActionType == "Cooldown")
            {
                this.Close();
            }
        }

        public void OnRemainTimeChanged()
        {
            // The remaining time goes through UnitTimerText with the arguments true and 2, and is
            // then placed into the StarterPackPanelText1 format.
            this.RemainTimeText.text = string.Format(UserService.GetUIText("StarterPackPanelText1"), Converters.UnitTimerText(this._userStarterPack.ActionRemainTime, true, 2));
        }

        public void OnBuyButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Under the cheat flag, the panel closes, a success alert is shown and the pack is
            // granted through UserService without the IAP service or a tracking event.
            if (UserService.CheatBuyIAP)
            {
                this.Close();
                ViewManager.AlertPanelView.Show();
                ViewManager.AlertPanelView.Init(UserService.GetUIText("BundlePurchaseSuccessText"), null);
                UserService.PurchaseUserStarterPack(this._userStarterPack.StoreProduct);
            }
            else if (!ViewManager.StoreProductPanelView.IsPurchasing)
            {
                // This runs only while no purchase is in progress. The flag is shared with the
                // store panel and its elements and is set before Purchase, so repeated taps start
                // no second purchase; this view never clears it.
                UserService.TrackStats("starterpack_purchaseattempt_{0}", UserService.UserData.DinerLevel.ToString(), this._userStarterPack.StoreProduct.StoreProductId.ToString(), string.Empty);
                ViewManager.StoreProductPanelView.IsPurchasing = true;
                SC.Resolve<IAPService>().Purchase(this._userStarterPack.StoreProduct.Sku);
            }
        }

        public override void OnCloseButtonClick()
        {
            // The close is tracked with the diner level and the product id before the base close
            // runs.
            UserService.TrackStats("starterpack_close_{0}", UserService.UserData.DinerLevel.ToString(), this._userStarterPack.StoreProduct.StoreProductId.ToString(), string.Empty);
            base.OnCloseButtonClick();
        }
    }
}
