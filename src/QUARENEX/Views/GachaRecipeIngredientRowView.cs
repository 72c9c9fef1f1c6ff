/*
 * Builds and refreshes one row of the recipe panel, grouping the owned ingredients of a single
 * type. Init looks up a representative Ingredient for the type, creates one element per matching
 * entry in UserService.UserIngredientList and calls Resubscribe. Resubscribe styles the row as an
 * event or regular type and decides from the panel's two picks whether the whole row is blocked.
 * It then resubscribes each element. ClearDisposables is overridden to clear the elements'
 * subscriptions first, so the panel can tear down a row and its children with one call.
 */
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using QUARENEX.Business;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class GachaRecipeIngredientRowView : BaseElementView
    {
        #region Private Variables

        GachaRecipePanelView _parent;
        /// <summary>
        /// Elements owned by this row; the list is filled once in Init and reused by every
        /// Resubscribe and ClearDisposables.
        /// </summary>
        List<GachaRecipeIngredientElementView> _elementList = new List<GachaRecipeIngredientElementView>();

        #endregion

        #region Public Variables

        public Image Background;
        public GameObject NoEventFrame;
        public Image EventIcon;
        public Text IngredientTypeText;
        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;
        public GameObject SelectBlock;

        #endregion

        #region Properties

        public Ingredient Ingredient { get; set; }

        #endregion
        
        #region Custom Methods
        
        public void Init(string ingredientType)
        {
            _parent = ViewManager.GachaRecipePanelView;
            // Representative ingredient for the row's type, looked up with the type and 1; its
            // EventId and IngredientType drive the row's styling and blocking.
            Ingredient = UserService.GetIngredient(ingredientType, 1);
            // Creates one element per user ingredient of this type, in list order. Each element's
            // Init already subscribes it, and the Resubscribe below clears and redoes that.
            _elementList = UserService.UserIngredientList.Where(x => x.Ingredient.IngredientType == ingredientType).Select(x => CreateElementView(x)).ToList();
            
            Resubscribe();
        }
        
        public GachaRecipeIngredientElementView CreateElementView(UserIngredient userIngredient)
        {
            GameObject gameObject = Instantiate(ElementPrefab, ElementGrid.transform);
            GachaRecipeIngredientElementView elementView = gameObject.GetComponent<GachaRecipeIngredientElementView>();

            elementView.Init(userIngredient);
            return elementView;
        }
        
        public void Resubscribe()
        {
            // Through the override below, this also clears every element's subscription; each
            // element's Resubscribe at the end restores it.
            ClearDisposables();

            if (Ingredient.EventId > 0)
            {
                // An event row is hidden outright when none of its ingredients is owned; regular
                // rows are never hidden here.
                bool displayEvent = _elementList.Any(x => x.UserIngredient.Quantity > 0);
                gameObject.SetActive(displayEvent);
                IngredientTypeText.text = UserService.GetOtherText("EventTitleText", Ingredient.EventId) + " " + UserService.GetUIText(Ingredient.IngredientType + "Text");
                Background.sprite = ViewManager.UIAtlas.GetSprite("event_cook_ingredient_bg");
                NoEventFrame.SetActive(false);
                EventIcon.gameObject.SetActive(true);
            }
            else
            {
                IngredientTypeText.text = "<color=#ffffff>" + UserService.GetUIText(Ingredient.IngredientType + "Text") + "</color>";
                Background.sprite = ViewManager.UIAtlas.GetSprite("button_brown_bg");
                NoEventFrame.SetActive(true);
                EventIcon.gameObject.SetActive(false);
            }
            
            // A pick from one event blocks event rows of any other event. With both slots filled,
            // a row whose type matches neither pick is also blocked. For example, picks of types A
            // and B leave rows A and B open and block row C; with a single pick, only the event
            // rule applies.
            if(_parent.Ingredient1 != null && _parent.Ingredient2 != null)
            {
                if((_parent.Ingredient1.EventId > 0 && Ingredient.EventId > 0 && Ingredient.EventId != _parent.Ingredient1.EventId)
                    || (_parent.Ingredient2.EventId > 0 && Ingredient.EventId > 0 && Ingredient.EventId != _parent.Ingredient2.EventId)) {
                    SelectBlock.SetActive(true);
                } else
                {
                    SelectBlock.SetActive(Ingredient.IngredientType != _parent.Ingredient1.IngredientType && Ingredient.IngredientType != _parent.Ingredient2.IngredientType);
                }
            }
            else if(_parent.Ingredient1 != null && _parent.Ingredient1.EventId > 0 && Ingredient.EventId > 0 && Ingredient.EventId != _parent.Ingredient1.EventId)
            {
                SelectBlock.SetActive(true);
            } else if(_parent.Ingredient2 != null && _parent.Ingredient2.EventId > 0 && Ingredient.EventId > 0 && Ingredient.EventId != _parent.Ingredient2.EventId)
            {
                SelectBlock.SetActive(true);
            } else
            {
                SelectBlock.SetActive(false);
            }

            // Elements refresh after the row so their blocks and highlights match the current
            // picks.
            foreach (var eV in _elementList)
            {
                eV.Resubscribe();
            }
        }

        /// <summary>
        /// Clears the children first, then the row's own subscriptions.
        /// </summary>
        public override void ClearDisposables()
        {
            foreach (var eV in _elementList)
            {
                eV.ClearDisposables();
            }
            
            base.ClearDisposables();
        }
        #endregion
    }
}
