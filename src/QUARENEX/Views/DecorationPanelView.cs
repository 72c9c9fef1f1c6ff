/*
 * Lists every customization of one kitchen spot type and lets the player page between spot types.
 * Init looks up the spot, filters and orders its customizations, and fills a pool of
 * DecorationElementView rows that is kept across calls. It then subscribes to the spot's equipped
 * id and pushes that id to every row. The previous and next buttons re-run Init with a
 * neighbouring type, and Close and RefreshLanguage forward to every pooled row.
 */
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using QUARENEX.Models;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views

{
    public class DecorationPanelView : BasePanelView

    {
        public Text DecorationTypeText;
        public Button InfoButton;
        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;

        /// <summary>
        /// Rows are reused across Init calls; rows beyond the current item count are hidden, not
        /// destroyed.
        /// </summary>
        private List<DecorationElementView> _elementList = new List<DecorationElementView>();

        public UserCustomizationSpot UserCustomizationSpot { get; set; }

        public void Init(string customizationType)
        {
            ViewManager.ShowAnimatedBackground("Blue", 2);

            // Clears the subscription to the previous spot. Paging re-runs Init on the same panel
            // and would otherwise stack handlers for old spots.
            ClearDisposables();

            UserCustomizationSpot = UserService.GetUserCustomizationSpot(customizationType);
            DecorationTypeText.text = UserService.GetUIText(UserCustomizationSpot.CustomizationType + "Text");

            // Keeps items of this spot type, drops TriggerEvent items until they are unlocked, and
            // sorts by Order.
            var customizationDictList = UserService.UserCustomizationDict.Values.Where(x => x.Customization.CustomizationType == UserCustomizationSpot.CustomizationType
                                                                                            && (x.Customization.UnlockType != "TriggerEvent" || x.IsUnlocked))
                                                                                .OrderBy(x => x.Customization.Order).ToList();
            // Fills the pool by index. With 5 pooled rows and 3 items, rows 0 to 2 are
            // re-initialized, nothing is created, and rows 3 and 4 are hidden by the next loop.
            // With 2 rows and 3 items, a third row is instantiated.
            for (var i = 0; i < customizationDictList.Count; i++)
            {
                if (i < _elementList.Count)
                {
                    _elementList[i].Init(customizationDictList[i]);
                }
                else
                {
                    _elementList.Add(CreateElementView(customizationDictList[i]));
                }
            }

            for (var i = 0; i < _elementList.Count; i++)
            {
                _elementList[i].gameObject.SetActive(i < customizationDictList.Count);
            }

            // Scrolls back to the top by resetting the first child vertical layout group's
            // anchored y to 0.
            var layoutRect = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            layoutRect.anchoredPosition = new Vector2(layoutRect.anchoredPosition.x, 0);

            AddDisposable(PropertyWeakSubscription.Subscribe(UserCustomizationSpot,
                                                             () => UserCustomizationSpot.CustomizationId,
                                                             OnCustomizationIdChanged));
            // Called once right away so the equipped highlight is correct before any change
            // arrives.
            OnCustomizationIdChanged();

            RefreshLanguage();
        }

        public DecorationElementView CreateElementView(UserCustomization userCustomization)
        {
            var elementGameObject = Instantiate(ElementPrefab, ElementGrid.transform);
            var elementView = elementGameObject.GetComponent<DecorationElementView>();
            elementView.Init(userCustomization);

            return elementView;
        }

        public void OnCustomizationIdChanged()
        {
            // Updates every pooled row, including rows hidden by Init.
            foreach (var elementView in _elementList)
            {
                elementView.UpdateEquippedState(UserCustomizationSpot.CustomizationId);
            }
        }

        public void OnPrevButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // Reverses the OnNextButtonClick order: Background steps back to Pet when a pet is
            // unlocked and to Table otherwise. A type not listed leaves the panel unchanged.
            switch (UserCustomizationSpot.CustomizationType)
            {
                case "KitchenBackground":
                    if (UserService.HasUnlockedPet())
                    {
                        Init("KitchenPet");
                    }
                    else
                    {
                        Init("KitchenTable");
                    }

                    break;

                case "KitchenWindow":
                    Init("KitchenBackground");
                    break;

                case "KitchenDecoration1":
                    Init("KitchenWindow");
                    break;

                case "KitchenDecoration2":
                    Init("KitchenDecoration1");
                    break;

                case "KitchenDecoration3":
                    Init("KitchenDecoration2");
                    break;

                case "KitchenDecoration4":
                    Init("KitchenDecoration3");
                    break;

                case "KitchenTable":
                    Init("KitchenDecoration4");
                    break;

                case "KitchenPet":
                    Init("KitchenTable");
                    break;
            }
        }

        public void OnNextButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // Pages through Background, Window, Decoration1 to 4 and Table, then Pet if a pet is
            // unlocked, and wraps back to Background.
            switch (UserCustomizationSpot.CustomizationType)
            {
                case "KitchenBackground":
                    Init("KitchenWindow");
                    break;

                case "KitchenWindow":
                    Init("KitchenDecoration1");
                    break;

                case "KitchenDecoration1":
                    Init("KitchenDecoration2");
                    break;

                case "KitchenDecoration2":
                    Init("KitchenDecoration3");
                    break;

                case "KitchenDecoration3":
                    Init("KitchenDecoration4");
                    break;

                case "KitchenDecoration4":
                    Init("KitchenTable");
                    break;

                case "KitchenTable":
                    if (UserService.HasUnlockedPet())
                    {
                        Init("KitchenPet");
                    }
                    else
                    {
                        Init("KitchenBackground");
                    }

                    break;

                case "KitchenPet":
                    Init("KitchenBackground");
                    break;
            }
        }

        public void OnBackButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.HideAnimatedBackground();
            Close();
        }

        public void OnInfoButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // The info panel is shown before its text is set.
            ViewManager.InfoPanelView.Show(true);
            ViewManager.InfoPanelView.Init(UserService.GetUIText("CustomizationInfoText"));
        }

        public override void Close()
        {
            // Each row holds its own subscriptions, so every one is cleared before the panel
            // closes.
            foreach (var element in _elementList)
            {
                element.ClearDisposables();
            }

            base.Close();
        }

        public override void RefreshLanguage()
        {
            // Rows refresh before the panel's own texts.
            foreach (var element in _elementList)
            {
                element.RefreshLanguage();
            }

            base.RefreshLanguage();
        }
    }
}
