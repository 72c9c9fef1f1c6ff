/*
 * Opens the achievement list. The first Init builds one element per user achievement in
 * Achievement.Order and decides once whether the social achievements row shows; later calls only
 * resubscribe the existing elements. Each Init then floats collectable rows and the social row to
 * the top, resets the scroll to the top and refreshes text. Close drops every element's
 * subscriptions, which keeps Resubscribe from stacking them.
 */
using QUARENEX.Business;
using QUARENEX.Services;
using UnityEngine;
using UnityEngine.UI;
using Melsatra;
using System.Linq;
using System.Collections.Generic;

namespace QUARENEX.Views
{
    public class AchievementPanelView : BasePanelView
    {
        private SocialService _SocialService;

        public GameObject SocialAchievementContainer;
        public Text SocialAchievementText;
        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;

        private List<AchievementElementView> _elementList = new List<AchievementElementView>();
        private bool _inited;

        protected SocialService SocialService
        {
            get
            {
                // Resolved on first use and retried while null.
                if (_SocialService == null)
                {
                    SC.TryResolve(out _SocialService);
                }
                return _SocialService;
            }
        }

        public void Init()
        {
            ViewManager.ShowAnimatedBackground(ColorCode.Purple, 0);

            if (!_inited)
            {
                _inited = true;
                _elementList = UserService.UserAchievementList
                    .OrderBy(x => x.Achievement.Order)
                    .Select(x => CreateElementView(x))
                    .ToList();

                // The social row's visibility is decided only on the first Init.
                if (SocialService.Inited)
                {
                    SocialAchievementContainer.SetActive(true);
                    SocialAchievementText.text = UserService.GetUIText("GooglePlayAchievementText");
                }
                else
                {
                    SocialAchievementContainer.SetActive(false);
                }
            }
            else
            {
                foreach (var x in _elementList)
                {
                    x.Resubscribe();
                }
            }

            // Walking in descending Order and moving each collectable row to the front leaves
            // those rows ascending: orders 5 then 2 end up as 2, 5. CollectButton state comes from
            // each element's own refresh during Init or Resubscribe, which must run first.
            foreach (var x in _elementList.OrderByDescending(x => x.UserAchievement.Achievement.Order))
            {
                if (x.CollectButton.gameObject.activeSelf)
                {
                    x.GetComponent<RectTransform>().SetAsFirstSibling();
                }
            }

            if (SocialAchievementContainer.activeSelf)
            {
                // Moved last so it sits above the collectable rows.
                SocialAchievementContainer.GetComponent<RectTransform>().SetAsFirstSibling();
            }

            var scroll = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            // Resets the content's vertical offset so the list opens scrolled to the top.
            scroll.anchoredPosition = new Vector2(scroll.anchoredPosition.x, 0);

            RefreshLanguage();
        }

        public AchievementElementView CreateElementView(UserAchievement userAchievement)
        {
            var element = Instantiate(ElementPrefab, ElementGrid.transform);
            var elementView = element.GetComponent<AchievementElementView>();
            elementView.Init(userAchievement);
            return elementView;
        }

        public override void Close()
        {
            foreach (var element in _elementList)
            {
                // Ends both the subscriptions and the update jobs of each row.
                element.ClearDisposables();
            }
            ViewManager.HUDView.ToggleMenu("Kitchen", true);
            base.Close();
        }

        public void OnSocialAchievementButtonClick()
        {
            Debug.Log("open social achievement");
            SocialService.ShowAchievements();
        }

        public override void RefreshLanguage()
        {
            foreach (var element in _elementList)
            {
                element.RefreshLanguage();
            }
            base.RefreshLanguage();
        }
    }
}
