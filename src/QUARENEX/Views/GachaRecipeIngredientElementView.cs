/*
 * Shows one owned ingredient as a selectable button in the recipe panel and keeps its look in step
 * with the panel's two picks and the owned count. Init binds the ingredient, sets its icon and
 * calls Resubscribe. Resubscribe re-reads the panel's picks, writes the count text and subscribes
 * to Quantity changes, then applies state through OnQuantityChanged, which sets the background,
 * the button state and the block overlay. A tap reaches the panel's SelectIngredient only while
 * the block is hidden. The panel then resubscribes every row and element, so all of them show the
 * new picks.
 */
using System;
using DG.Tweening;
using QUARENEX.Business;
using Melsatra;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class GachaRecipeIngredientElementView : BaseElementView
    {
        #region Private Variables
        GachaRecipePanelView _parent;
        /// <summary>
        /// True when this ingredient is the panel's first or second pick; it is recomputed only in
        /// Resubscribe, so OnQuantityChanged uses the picks as of the last resubscribe.
        /// </summary>
        bool _isSelected;
        #endregion

        #region Public Variables
        public Image ButtonBackground;
        public Button IngredientButton;
        public Image IngredientIcon;
        public Text RarityText;
        public GameObject IngredientBlock;
        public GameObject QuantityContainer;
        public Text QuantityText;
        #endregion
        
        #region Properties
        public UserIngredient UserIngredient { get; set; }
        #endregion
        
        #region Base Methods
        public void Init(UserIngredient userIngredient)
        {
            _parent = ViewManager.GachaRecipePanelView;
            UserIngredient = userIngredient;
            
            IngredientIcon.sprite = ViewManager.UIAtlas.GetSprite(UserIngredient.Ingredient.Icon);
            Resubscribe();
        }

        public void Resubscribe()
        {
            // Drops the previous Quantity subscription so repeated resubscribes from the row do
            // not stack handlers.
            ClearDisposables();
            ViewManager.UpdateRarityText(RarityText, UserIngredient.Ingredient.Rarity);

            _isSelected = UserIngredient.Ingredient == _parent.Ingredient1 || UserIngredient.Ingredient == _parent.Ingredient2;
            // The count text is written only here; a later Quantity change goes through
            // OnQuantityChanged, which does not touch this text.
            QuantityText.text = "x" + UserIngredient.Quantity;
            AddDisposable(PropertyWeakSubscription.Subscribe(UserIngredient, () => UserIngredient.Quantity, OnQuantityChanged));
            
            // Applies the state now rather than waiting for a change in Quantity.
            OnQuantityChanged();
        }
        
        #endregion
        
        #region Custom Methods
        public void OnQuantityChanged()
        {
            // A picked ingredient only gets the select background; the button, count and block
            // keep the state they had.
            if (_isSelected)
            {
                ButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_brown_select");
            }
            else
            {
                if (UserIngredient.Quantity > 0)
                {
                    ButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_brown_frame");
                    IngredientButton.enabled = true;
                    QuantityContainer.SetActive(true);

                    // With one pick, only ingredients of the same rarity stay open for the other
                    // slot. For a pick of rarity 2, another rarity-2 ingredient is open and a
                    // rarity-1 one is blocked; the picked ingredient itself is never blocked here.
                    if (_parent.Ingredient1 != null && _parent.Ingredient2 == null)
                    {
                        IngredientBlock.SetActive(UserIngredient.IngredientId != _parent.Ingredient1.IngredientId && UserIngredient.Ingredient.Rarity != _parent.Ingredient1.Rarity);
                    }
                    else if (_parent.Ingredient1 == null && _parent.Ingredient2 != null)
                    {
                        IngredientBlock.SetActive(UserIngredient.IngredientId != _parent.Ingredient2.IngredientId && UserIngredient.Ingredient.Rarity != _parent.Ingredient2.Rarity);
                    }
                    else if (_parent.Ingredient1 != null && _parent.Ingredient2 != null)
                    {
                        // With both slots filled, every ingredient except the two picks is
                        // blocked.
                        IngredientBlock.SetActive(UserIngredient.IngredientId != _parent.Ingredient1.IngredientId && UserIngredient.IngredientId != _parent.Ingredient2.IngredientId);
                    }
                    else
                    {
                        IngredientBlock.SetActive(false);
                    }
                }
                else
                {
                    // With none owned, the button is disabled and the block is shown regardless of
                    // the picks.
                    ButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_brown_frame");
                    IngredientButton.enabled = false;
                    QuantityContainer.SetActive(false);
                    IngredientBlock.SetActive(true);
                }
            }
        }

        public void OnSelectIngredientButtonClick()
        {
            SoundManager.Play("SFX_select_ingredient");
            // The sound plays before this check, so a blocked tap still gives feedback but changes
            // nothing.
            if(IngredientBlock.activeSelf)
            {
                return;
            }
            
            _parent.SelectIngredient(UserIngredient);
        }
        #endregion
    }
}
