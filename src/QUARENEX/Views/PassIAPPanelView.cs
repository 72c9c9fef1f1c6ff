/*
 * Builds a list of pack purchase rows and offers purchase restore. Init creates one row from
 * ElementPrefab under ElementGrid for each SKU in _skuList, in list order. It does this only on
 * its first call, so reopening the panel keeps the existing rows and their prices are not fetched
 * again. The restore button asks IAPService to restore purchases and reports success or failure in
 * the alert panel.
 */
using UnityEngine;
using UnityEngine.UI;
using QUARENEX.Models;
using QUARENEX.Business;
using System.Collections.Generic;
using QUARENEX.Services;

namespace QUARENEX.Views
{
    public class PassIAPPanelView : BasePanelView
    {
        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;

        /// <summary>
        /// Set by the first Init; later calls return early so rows are never created twice.
        /// </summary>
        bool _inited;

        /// <summary>
        /// Each entry becomes one row, shown in this order; changing the list changes the rows only
        /// on the next fresh Init.
        /// </summary>
        List<string> _skuList = new List<string>
        {
            "quarenex_event_pack_655",
            "quarenex_event_pack_656",
            "quarenex_event_pack_657",
            "quarenex_event_pack_658",

            "quarenex_event_pack_755",
            "quarenex_event_pack_756",
            "quarenex_event_pack_757",
            "quarenex_event_pack_758",

            "quarenex_event_pack_855",
            "quarenex_event_pack_856",
            "quarenex_event_pack_857",
            "quarenex_event_pack_858",

            "quarenex_event_pack_955",
            "quarenex_event_pack_956",
            "quarenex_event_pack_957",
            "quarenex_event_pack_958",

            "quarenex_event_pack_1055",
            "quarenex_event_pack_1056",
            "quarenex_event_pack_1057",
            "quarenex_event_pack_1058",

            "quarenex_event_pack_1155",
            "quarenex_event_pack_1156",
            "quarenex_event_pack_1157",
            "quarenex_event_pack_1158",

            "quarenex_event_pack_1255",
            "quarenex_event_pack_1256",
            "quarenex_event_pack_1257",
            "quarenex_event_pack_1258",

            "quarenex_event_pack_1355",
            "quarenex_event_pack_1356",
            "quarenex_event_pack_1357",
            "quarenex_event_pack_1358",

            "quarenex_event_pack_1455",
            "quarenex_event_pack_1456",
            "quarenex_event_pack_1457",
            "quarenex_event_pack_1458",

            "quarenex_event_pack_1555",
            "quarenex_event_pack_1556",
            "quarenex_event_pack_1557",
            "quarenex_event_pack_1558",

            "quarenex_event_pack_1655",
            "quarenex_event_pack_1656",
            "quarenex_event_pack_1657",
            "quarenex_event_pack_1658",

            "quarenex_event_pack_1755",
            "quarenex_event_pack_1756",
            "quarenex_event_pack_1757",
            "quarenex_event_pack_1758",

            "quarenex_event_pack_1855",
            "quarenex_event_pack_1856",
            "quarenex_event_pack_1857",
            "quarenex_event_pack_1858",

            "quarenex_event_pack_1955",
            "quarenex_event_pack_1956",
            "quarenex_event_pack_1957",
            "quarenex_event_pack_1958",

            "quarenex_event_pack_2055",
            "quarenex_event_pack_2056",
            "quarenex_event_pack_2057",
            "quarenex_event_pack_2058",
        };

        public void Init()
        {
            if (_inited)
                return;

            _inited = true;

            foreach(var sku in _skuList)
            {
                CreateElementView(sku);
            }
        }

        /// <summary>
        /// Creating the row as a child of the grid lets the layout group position it. The prefab
        /// must carry a PassIAPElementView, whose Init loads the product for this SKU.
        /// </summary>
        public PassIAPElementView CreateElementView(string sku)
        {
            var elementObject = Instantiate(ElementPrefab, ElementGrid.transform);
            var elementView = elementObject.GetComponent<PassIAPElementView>();

            elementView.Init(sku);

            return elementView;
        }

        public void OnRestoreButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // The callback's flag selects the alert text: RestoreSuccessText on success,
            // RestoreFailText otherwise. In both cases the alert is shown before Init sets its
            // message.
            Melsatra.SC.Resolve<IAPService>().Restore(
                (success) =>
                {
                    if(success)
                    {
                        ViewManager.AlertPanelView.Show();
                        ViewManager.AlertPanelView.Init(UserService.GetUIText("RestoreSuccessText"));
                    }
                    else
                    {
                        ViewManager.AlertPanelView.Show();
                        ViewManager.AlertPanelView.Init(UserService.GetUIText("RestoreFailText"));
                    }
                });
        }
    }
}
