/*
 * Shows one purchasable event pack. Init looks up the store product, the user's purchase record
 * and the reward list, picks the featured reward and fills one icon and amount per reward slot.
 * Resubscribe sets the name, price and discount texts and subscribes to the purchase count, which
 * switches between the buy layout and the purchased layout. In the editor or with the cheat flag,
 * buying grants the rewards directly; otherwise a store purchase starts unless one is already
 * pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using QUARENEX.Business;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
  public class EventPackElementView : BaseElementView
  {
    /// <summary>
    /// The featured reward, or null when the group holds no tool, customization or buff.
    /// </summary>
    Reward _specialReward;
    StoreProduct _storeProduct;
    UserStoreProduct _userStoreProduct;

    public GameObject ActiveContainer;
    public Text StoreProductNameText;
    public Text DiscountValueText;
    public Image SpecialIcon;
    public PetAnimator PetAnimator;
    public ToolAnimator ToolAnimator;
    public Text FreeText;

    public List<Image> RewardIconList;
    public List<Text> RewardAmountTextList;

    public Text BundleValueText;
    public Text DiscountText;
    public Text BuyIAPText;

    public GameObject PurchasedContainer;

    /// <summary>
    /// GetStoreProduct must find the config's StoreProductId, since RewardGroup, Sku and
    /// BundleValueSku are read from it without checks.
    /// </summary>
    public void Init(EventPackConfig eventPackConfig)
    {
      UpdateScrollRect ();
      _storeProduct = UserService.GetStoreProduct (eventPackConfig.StoreProductId);
      _userStoreProduct = UserService.GetUserStoreProduct (eventPackConfig.StoreProductId);
      List<Reward> rewardList = UserService.GetRewardList (_storeProduct.RewardGroup);

      // The first match in list order wins: for rewards of coins, a buff and then a tool, the buff
      // is featured.
      _specialReward = rewardList.FirstOrDefault(x => x.RewardType == "Customization" || x.RewardType == "Tool" || x.RewardType == "Buff");
      if (_specialReward == null)
      {
        Debug.LogWarning ("no customization/buff reward found for reward group " + _storeProduct.RewardGroup);
      }

      // A null value matches no case, so without a featured reward the featured widgets keep their
      // previous state.
      switch (_specialReward != null ? _specialReward.RewardType : null)
      {
        case "Tool":
          Tool tool = UserService.GetTool(_specialReward.RewardReferenceId);
          ToolAnimator.Init (tool, "UIIdle", true);
          ToolAnimator.gameObject.SetActive (true);
          PetAnimator.gameObject.SetActive (false);
          SpecialIcon.gameObject.SetActive (false);
          break;
        case "Customization":
          ToolAnimator.gameObject.SetActive (false);
          Customization customization = UserService.GetCustomization (_specialReward.RewardReferenceId);
          // Kitchen pets are shown animated, while other customizations are shown as a static
          // sprite.
          if (customization.CustomizationType == "KitchenPet")
          {
            SpecialIcon.gameObject.SetActive (false);
            PetAnimator.gameObject.SetActive (true);
            PetAnimator.Init(_specialReward.RewardReferenceId, "Ready", true);
          }
          else
          {
            SpecialIcon.gameObject.SetActive (true);
            PetAnimator.gameObject.SetActive (false);
            SpecialIcon.sprite = ViewManager.GetCustomizationSprite(_specialReward.RewardReferenceId);
          }
          break;
        case "Buff":
          Buff buff = UserService.GetBuff (_specialReward.RewardReferenceId);
          SpecialIcon.sprite = ViewManager.UIAtlas.GetSprite (buff.BigIcon);
          ToolAnimator.gameObject.SetActive (false);
          PetAnimator.gameObject.SetActive (false);
          SpecialIcon.gameObject.SetActive (true);
          break;
      }
      // Slot i shows reward i, so the list needs at least as many rewards as there are slots, and
      // rewards past the last slot are not shown. The sprite name is "icon_" plus the lower-cased
      // type, so "Gem" becomes "icon_gem".
      for (int i = 0; i < RewardIconList.Count; i++)
      {
        RewardIconList [i].sprite = ViewManager.UIAtlas.GetSprite ("icon_" + rewardList [i].RewardType.ToLower ());
        RewardAmountTextList [i].text = Converters.ShortenNumberText (rewardList [i].RewardAmount);
        ViewManager.UpdateCurrencyText (RewardAmountTextList [i], rewardList [i].RewardType);
      }
      Resubscribe();
    }

    public void Resubscribe()
    {
      StoreProductNameText.text = UserService.GetOtherText("StoreProductName", _storeProduct.StoreProductId);

      // BundleValueSku names a second product whose price is shown as the pack's full value.
      StoreProduct bundleValueStoreProduct = UserService.GetStoreProductBySku(_storeProduct.BundleValueSku);
      string localizedString = UserService.IAPService.GetProductLocalizedString(_storeProduct.Sku);
      // The store's localized price is used when one is returned; otherwise the USD text pattern
      // is filled with PurchaseCost.
      BuyIAPText.text = !string.IsNullOrEmpty (localizedString) ? localizedString : string.Format(UserService.GetUIText("USDText"), _storeProduct.PurchaseCost);
      localizedString = UserService.IAPService.GetProductLocalizedString(bundleValueStoreProduct.Sku);
      BundleValueText.text = !string.IsNullOrEmpty (localizedString) ? localizedString : string.Format(UserService.GetUIText("USDText"), bundleValueStoreProduct.PurchaseCost);
      FreeText.text = UserService.GetUIText ("PackFreeText");
      DiscountText.text = _storeProduct.DiscountText + " OFF";
      AddDisposable(PropertyWeakSubscription.Subscribe(_userStoreProduct, () => _userStoreProduct.PurchaseCount, OnPurchaseCountChanged));
      OnPurchaseCountChanged ();
      RefreshLanguage();
    }

    public void OnPurchaseCountChanged()
    {
      // A count of 0 shows the buy layout, and any purchase shows the purchased layout.
      ActiveContainer.SetActive (_userStoreProduct.PurchaseCount == 0);
      PurchasedContainer.SetActive (_userStoreProduct.PurchaseCount > 0);
    }

    public void OnSpecialButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      ViewManager.RewardDetailPanelView.Show ();
      ViewManager.RewardDetailPanelView.Init (_specialReward);
    }

    public void OnBuyButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      if (Application.isEditor || UserService.CheatBuyIAP)
      {
        // Records the purchase and grants the reward group without a store transaction.
        UserService.UpdatePurchaseCount (_storeProduct.StoreProductId);
        UserService.EarnRewardGroup (_storeProduct.RewardGroup, false);
        ViewManager.AlertPanelView.Show ();
        ViewManager.AlertPanelView.Init (UserService.GetUIText("BundlePurchaseSuccessText"), null);
        SoundManager.Play ("SFX_reward");
      }
      else
      {
        // IsPurchasing is shared on the store panel, so a second tap does not start another
        // purchase while one is pending.
        if (!ViewManager.StoreProductPanelView.IsPurchasing)
        {
          ViewManager.StoreProductPanelView.IsPurchasing = true;
          SC.Resolve<QUARENEX.Services.IAPService>().Purchase(_storeProduct.Sku);
        }
      }
    }
  }
}
