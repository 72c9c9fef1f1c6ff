/*
 * Fills one reward slot from a gacha item. An ingredient reward takes priority and shows rarity,
 * icon and quantity. A currency reward shows a localized name, a shortened amount and the currency
 * icon. An item with neither is hidden. The bonus frame follows withBonus in both shown cases.
 */
using System;
using QUARENEX.Business;
using QUARENEX.Services;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
	public class ShopGachaResultView : BaseElementView
	{
		public Text RewardTypeText;
		public Image IngredientIcon;
		public Image CurrencyIcon;
		public Text RewardAmountText;
		public GameObject BonusFrame;

		public void Init(GachaItemInfo gachaItemInfo, bool withBonus = false)
		{
			if (gachaItemInfo != null && gachaItemInfo.Ingredient != null)
			{
				gameObject.SetActive(true);
				ViewManager.UpdateRarityText(RewardTypeText,
					gachaItemInfo.Ingredient.Rarity);
				IngredientIcon.sprite = ViewManager.UIAtlas.GetSprite(
					gachaItemInfo.Ingredient.Icon);
				IngredientIcon.gameObject.SetActive(true);
				// A quantity of 3 displays as "x3".
				RewardAmountText.text = "x" + gachaItemInfo.IngredientQuantity;
				CurrencyIcon.gameObject.SetActive(false);
				BonusFrame.SetActive(withBonus);
			}
			else if (gachaItemInfo != null && !String.IsNullOrEmpty(gachaItemInfo.CurrencyType))
			{
				gameObject.SetActive(true);
				// The text key is the currency type plus "Text", and the sprite name is "icon_"
				// plus the lowercased type, so "Gem" gives "GemText" and "icon_gem".
				RewardTypeText.text = UserService.GetUIText(
					gachaItemInfo.CurrencyType + "Text");
				RewardAmountText.text = Converters.ShortenNumberText(
					gachaItemInfo.CurrencyAmount);
				CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(
					"icon_" + gachaItemInfo.CurrencyType.ToLower());
				IngredientIcon.gameObject.SetActive(false);
				CurrencyIcon.gameObject.SetActive(true);
				BonusFrame.SetActive(withBonus);
			}
			else
			{
				gameObject.SetActive(false);
			}
			// This runs even when the slot has just been hidden.
			RefreshLanguage();
		}
	}
}
