/*
 * Binds one grid cell to a user ingredient. Init stores the ingredient and sets its icon once.
 * Resubscribe redraws the rarity and watches the Quantity property, so the count label updates on
 * every change and the cell hides itself while the quantity is zero.
 */
using QUARENEX.Business;
using Melsatra;

using System.Linq.Expressions;

using UnityEngine.UI;

namespace QUARENEX.Views
{
	public class IngredientElementView : BaseElementView
	{
		/************* Public variables *************/
		public UserIngredient UserIngredient { get; set; }

		/************* Inspector variables *************/
		public Image ButtonBackground;
		public Image IngredientIcon;
		public Text RarityText;
		public Text QuantityText;

		public void Init(UserIngredient userIngredient)
		{
			UserIngredient = userIngredient;
			
			IngredientIcon.sprite = ViewManager.UIAtlas.GetSprite(UserIngredient.Ingredient.Icon);

			Resubscribe();
		}

		public void Resubscribe()
		{
			// Drops the earlier subscription first, so repeated calls from the owning panel do not
			// stack quantity listeners.
			ClearDisposables();

			ViewManager.UpdateRarityText(RarityText, UserIngredient.Ingredient.Rarity);


			AddDisposable(
				PropertyWeakSubscription.Subscribe(
					UserIngredient,
					() => UserIngredient.Quantity,
					OnQuantityChanged
				)
			);

			// Runs once directly so the label and visibility match the current quantity before any
			// change event fires.
			OnQuantityChanged();
		}

		public void OnQuantityChanged()
		{
			QuantityText.text = UserIngredient.Quantity.ToString();
			
			gameObject.SetActive(UserIngredient.Quantity > 0);
		}
	}
}
