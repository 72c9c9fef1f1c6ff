/*
 * A store panel that builds one element view per store product on its first Init and reuses those
 * views on later opens. Products with StoreType "Store" fill the single-product grid and those
 * with "StoreBundle" fill the bundle grid, each sorted by Order. Every Init scrolls back to the
 * top, shows the show-all button and refreshes each row's price and per-device visibility;
 * show-all then forces every row visible. The panel also owns IsPurchasing, which the starter pack
 * and element views read and set to keep IAP purchases from overlapping.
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
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    public class StoreProductPanelView : BasePanelView
    {
        public Text StoreTitleText;
        public LayoutGroup BundleElementGrid;
        public GameObject BundleElementPrefab;
        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;
        public Button ShowAllButton;
        private List<StoreProductBundleElementView> _bundleElementList = new List<StoreProductBundleElementView>();
        private List<StoreProductElementView> _elementList = new List<StoreProductElementView>();
        /// <summary>
        /// Guards one-time creation, so the element lists and their instantiated rows persist
        /// across closes and reopens.
        /// </summary>
        private bool _inited;

        /// <summary>
        /// Reset only on the first Init; the buy handlers set it to true, and no code here sets it
        /// back afterwards.
        /// </summary>
        public bool IsPurchasing { get; set; }

        public void Init(string storeType = "Store")
        {
            ViewManager.OnStoreProductPanelShown();
            if (!this._inited)
            {
                this.IsPurchasing = false;
                this._inited = true;
                // Each product is instantiated under its grid in Order sequence, so the sibling
                // order in the layout follows Order.
                this._elementList = UserService.StoreProductList.Where(x => x.StoreType == "Store").OrderBy(x => x.Order).Select(x => this.CreateElementView(x)).ToList();
                this._bundleElementList = UserService.StoreProductList.Where(x => x.StoreType == "StoreBundle").OrderBy(x => x.Order).Select(x => this.CreateBundleElementView(x)).ToList();
            }
            this.StoreTitleText.text = UserService.GetUIText("StoreProductPanelText1");
            // Resets the first VerticalLayoutGroup found in the panel to y = 0, which scrolls the
            // content back to the top while keeping its x position.
            var contentRect = base.GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            contentRect.anchoredPosition = new Vector2(contentRect.anchoredPosition.x, 0f);
            // Shown again on every open because OnShowAllButtonClick hides it.
            this.ShowAllButton.gameObject.SetActive(true);

            foreach (StoreProductElementView view in this._elementList)
            {
                view.Resubscribe();
                // Calling UpdateShowState without an argument reapplies the aspect filter, undoing
                // any earlier show-all.
                view.UpdateShowState();
            }
            foreach (var bundleView in this._bundleElementList)
            {
                bundleView.Resubscribe();
                bundleView.UpdateShowState();
            }

            this.RefreshLanguage();
        }

        public StoreProductElementView CreateElementView(StoreProduct storeProduct)
        {
            GameObject obj = UnityEngine.Object.Instantiate<GameObject>(this.ElementPrefab, this.ElementGrid.transform);
            StoreProductElementView component = obj.GetComponent<StoreProductElementView>();
            component.Init(storeProduct);
            return component;
        }

        public StoreProductBundleElementView CreateBundleElementView(StoreProduct storeProduct)
        {
            GameObject obj = UnityEngine.Object.Instantiate<GameObject>(this.BundleElementPrefab, this.BundleElementGrid.transform);
            StoreProductBundleElementView component = obj.GetComponent<StoreProductBundleElementView>();
            component.Init(storeProduct);
            return component;
        }

        public override void Close()
        {
            // Only the single-product rows are cleared here, and this happens before ViewManager
            // is told and the base close runs.
            foreach (StoreProductElementView view in this._elementList)
            {
                view.ClearDisposables();
            }
            ViewManager.OnStoreProductPanelClosed();
            base.Close();
        }

        public void OnShowAllButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            this.ShowAllButton.gameObject.SetActive(false);

            foreach (StoreProductElementView view in this._elementList)
            {
                // Passing true ignores the IPhoneShow and IPadShow flags, so every row becomes
                // visible until the next Init.
                view.UpdateShowState(true);
            }
            foreach (var bundleView in this._bundleElementList)
            {
                bundleView.UpdateShowState(true);
            }
        }

        public override void RefreshLanguage()
        {
            // The single-product rows refresh first, then the panel's own base refresh runs.
            foreach (StoreProductElementView view in this._elementList)
            {
                view.RefreshLanguage();
            }

            base.RefreshLanguage();
        }
    }
}
