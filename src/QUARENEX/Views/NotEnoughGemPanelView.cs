/*
 * Panel offering gem packs when the player cannot afford a gem cost. Init asks UserService for
 * store products that fit the shortfall and reuses the existing element views in order. It creates
 * new views only for extra products and hides any leftovers, so the element list grows but never
 * shrinks.
 */
using QUARENEX.Business;
using QUARENEX.Models;
using QUARENEX.Services;

using System.Collections.Generic;
using System.Linq;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
	public class NotEnoughGemPanelView : BasePanelView 
	{
		/************* Inspector variables *************/
		public Text TitleText;
		public LayoutGroup ElementGrid;
		public GameObject ElementPrefab;


		/************* Private variables *************/
		private List<NotEnoughGemElementView> _elementList = new List<NotEnoughGemElementView>();
		
		public NotEnoughGemPanelView () {}

		public void Init(int gemCost)
		{
			// The title fills the NotEnoughText template with the localized word for gems.
			TitleText.text = string.Format(UserService.GetUIText("NotEnoughText"), UserService.GetUIText("GemsText"));

			// Passes the missing amount. For example, a cost of 120 with 80 gems owned requests
			// products for a shortfall of 40.
			List<StoreProduct> storeProductList = UserService.GetNotEnoughGemStoreProductList("Gem", gemCost - UserService.UserData.UserGem);
			for (int i = 0; i < storeProductList.Count; i++)
			{
				// Reuses an existing cell by index; only indexes past the current list create new
				// prefab instances.
				if (i < _elementList.Count)
				{
					_elementList[i].Init(storeProductList[i]);
				}
				else
				{
					_elementList.Add(CreateElementView(storeProductList[i]));
				}
			}
			
			for (int i = 0; i < _elementList.Count; i++)
			{
				// Cells beyond the product count stay in the list but are deactivated. For
				// example, 5 cells for 3 products hide the last 2.
				_elementList[i].gameObject.SetActive(i < storeProductList.Count);
			}

			RefreshLanguage();
		}

		public NotEnoughGemElementView CreateElementView(StoreProduct storeProduct)
		{
			GameObject elementObj = Instantiate(ElementPrefab, ElementGrid.transform);
			NotEnoughGemElementView notEnoughGemElement = elementObj.GetComponent<NotEnoughGemElementView>();

			notEnoughGemElement.Init(storeProduct);

			return notEnoughGemElement;
		}

		/************* Common Functions ****************/
		public override void RefreshLanguage()
		{
			foreach(NotEnoughGemElementView notEnoughGemElement in _elementList)
			{
				notEnoughGemElement.RefreshLanguage();
			}

			base.RefreshLanguage();
		}
	}
}
