/*
 * Shows one cell of a gacha pattern: an ingredient icon on the ingredient card background, or the
 * empty card background with the icon hidden when the ingredient is null.
 */
using QUARENEX.Business;
using QUARENEX.Services;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
	public class ShopGachaPatternView : BaseElementView
	{
		public Image Background;
		public Image IngredientIcon;

		public Ingredient Ingredient
		{
			get;
			set;
		}

		public void Init(Ingredient ingredient)
		{
			Ingredient = ingredient;
			// For a null ingredient the icon is only hidden, so its old sprite stays assigned.
			IngredientIcon.gameObject.SetActive(Ingredient != null);
			if (Ingredient != null)
			{
				IngredientIcon.sprite = ViewManager.UIAtlas.GetSprite(Ingredient.Icon);
				Background.sprite = ViewManager.UIAtlas.GetSprite(
					"shop_gacha_card_ingredient");
			}
			else
			{
				Background.sprite = ViewManager.UIAtlas.GetSprite("shop_gacha_card_empty");
			}
		}
	}
}
