/*
 * Fills and drives the What's New panel: version text, a Facebook connect button, an optional
 * server-event section with three random recipe icons, and buttons that open other panels or
 * links. Init can run many times. It captures UserData once, refreshes the texts, replaces its
 * WhatsNewEventId subscription and then calls OnWhatsNewEventIdChanged directly, so the event
 * section and the panel height match the current event id. The two service properties resolve
 * lazily through SC on first use.
 */
using QUARENEX.Business;
using QUARENEX.Services;
using Melsatra;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class WhatsNewPanelView : BasePanelView
    {
        QUARENEXFacebookService _FacebookService;
        ServerEventService _ServerEventService;

        protected QUARENEXFacebookService FacebookService
        {
            get
            {
                // TryResolve can leave the field null. The property then returns null and tries
                // again on the next access, and Init hides the connect button in that case.
                if (_FacebookService == null)
                    SC.TryResolve<QUARENEXFacebookService>(out _FacebookService);
                return _FacebookService;
            }
        }

        public ServerEventService ServerEventService
        {
            get
            {
                if (_ServerEventService == null)
                    _ServerEventService = SC.Resolve<ServerEventService>();
                return _ServerEventService;
            }
        }

        public Text VersionText;
        public RectTransform MainGrid;
        public RectTransform WhatsNewRect;
        public GameObject WhatsNewContainer;
        public Text WhatsNewPanelLogText;
        public Text VersionText2;

        public Button FacebookConnectButton;
        public Button EventButton;
        public List<Image> EventRecipeIconList;
        public Text EventPeriodText;
        public Text EventWhatsNewText;
        public LayoutElement OtherGameElement;
        public Button EVLButton;
        public Button REDButton;
        public Button MTDButton;

        UserData _userData;
        /// <summary>
        /// Guards the one-time capture of UserData, so later Init calls reuse the same object.
        /// </summary>
        bool _inited = false;

        public void Init()
        {
            if (!_inited)
            {
                _inited = true;
                _userData = UserService.UserData;
            }

            WhatsNewPanelLogText.text = UserService.GetUIText("WhatsNewPanelLogText");
            VersionText.text = VersionText2.text = string.Format(UserService.GetUIText("WhatsNewPanelVersionText"), ProjectApplicationDetails.CurrentDetails.ApplicationVersion);
            // This must run before OnWhatsNewEventIdChanged, which reads the button's active state
            // to size the panel.
            FacebookConnectButton.gameObject.SetActive(FacebookService != null && !FacebookService.IsLoggedIn);

            // Scrolls the grid back to the top each time Init runs.
            MainGrid.anchoredPosition = new Vector2(MainGrid.anchoredPosition.x, 0);

            // Clearing first stops repeated Init calls from stacking subscriptions.
            ClearDisposables();
            AddDisposable(PropertyWeakSubscription.Subscribe<UserData, int>(_userData, () => _userData.WhatsNewEventId, OnWhatsNewEventIdChanged));

            OnWhatsNewEventIdChanged();

            RefreshLanguage();
        }

        string GetDateString(long value)
        {
            // The value is read as seconds since the Unix epoch in UTC and converted to local
            // time. It is formatted as day then month, without leading zeros, joined by the
            // culture's date separator. For example, 0 gives 1/1 east of UTC but 31/12 west of it.
            DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            DateTime localTime = dateTime.AddSeconds(value).ToLocalTime();
            return localTime.ToString("d/M");
        }

        void OnWhatsNewEventIdChanged()
        {
            // The height is built from fixed parts: 299 base, 218 if the connect button shows, 250
            // always, and 218 more when there is an event. For example, both shown gives 985 and
            // neither gives 549.
            float offset = 299;
            if (FacebookConnectButton.gameObject.activeSelf)
                offset += 218;

            offset += 250;
            
            if (UserService.UserData.WhatsNewEventId > 0)
            {
                EventButton.gameObject.SetActive(true);
                // Takes the recipes tied to the event, shuffles them by sorting on random keys and
                // keeps three.
                var recipeList = UserService.UserRecipeDict.Values.Where(x => x.Recipe.EventId == UserService.UserData.WhatsNewEventId)
                    .OrderBy(x => SecureRandom.value)
                    .Take(3)
                    .ToList();
                // Icons are replaced only when exactly three recipes exist; with fewer, the images
                // keep their previous sprites. EventRecipeIconList needs at least three entries.
                if (recipeList != null && recipeList.Count == 3)
                {
                    for (int i = 0; i <= 2; i++)
                    {
                        EventRecipeIconList[i].sprite = ViewManager.GetRecipeSprite(recipeList[i].Recipe.Icon);
                        EventRecipeIconList[i].SetNativeSize();
                        ViewManager.UpdateRecipeIconPosition(EventRecipeIconList[i], null);
                    }
                }
                // The start and end dates come from ServerEventService.ActiveEventInfo, not from
                // UserData.
                EventPeriodText.text = string.Format(UserService.GetUIText("WhatsNewPanelEventText"), GetDateString(ServerEventService.ActiveEventInfo.StartBuyTime), GetDateString(ServerEventService.ActiveEventInfo.EndTime));
                if (UserService.HasServerEventInfo())
                    EventWhatsNewText.text = UserService.GetUIText("WhatsNewPanelEventText2");
                else
                    EventWhatsNewText.text = UserService.GetUIText("WhatsNewPanelEventText3");
                offset += 218;
            }
            else
            {
                EventButton.gameObject.SetActive(false);
            }

            WhatsNewRect.SetHeight(offset);
        }

        public override void OnCloseButtonClick()
        {
            base.OnCloseButtonClick();
            // After the base close, the starter pack pops up if it is active, has a store product
            // and has not auto-shown yet.
            if (!UserService.UserStarterPack.AutoPopupShown &&
                UserService.UserStarterPack.ActionType == "Active" &&
                UserService.UserStarterPack.StoreProduct != null)
            {
                ViewManager.StarterPackPanelView.Show();
                ViewManager.StarterPackPanelView.Init();
            }
        }

        public void OnEventButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Nothing happens unless a server event id is set and time remains. Without event
            // info, an alert offers the app link. The event panel opens only when HasServerEvent
            // also holds.
            if (UserService.UserData.ServerEventId > 0 && UserService.UserData.EventRemainTime > 0)
            {
                if (!UserService.HasServerEventInfo())
                {
                    ViewManager.AlertPanelView.Show();
                    ViewManager.AlertPanelView.Init(UserService.GetUIText("SaveVersionNotMatchText"), ViewManager.OpenAppLink);
                }
                else if (UserService.HasServerEvent())
                {
                    // The panel swap happens inside the blackout callback, and the option panel is
                    // also closed if it is open.
                    ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
                    {
                        ViewManager.EventPanelView.Show();
                        ViewManager.EventPanelView.Init();
                        if (ViewManager.OptionPanelView.gameObject.activeSelf)
                            ViewManager.OptionPanelView.Close();
                        Close();
                    });
                }
            }
        }

        public void OnFacebookConnectButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Show is called before Init on the target panel, here and in the other panel-opening
            // handlers.
            ViewManager.FBConnectPanelView.Show();
            ViewManager.FBConnectPanelView.Init();
            Close();
        }

        public void OnFacebookInviteButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.FBInviteRewardPanelView.Show();
            ViewManager.FBInviteRewardPanelView.Init();
            Close();
        }

        public void OnOpenWhatsNewButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            WhatsNewContainer.SetActive(true);
        }

        public void OnCloseWhatsNewButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            WhatsNewContainer.SetActive(false);
        }

        public void OnMailButtonClick()
        {
            // Delegates to the settings panel's handler without playing a sound here.
            ViewManager.SettingPanelView.OnMailButtonClick();
        }

        public void OnTTBButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.OpenTTBLink();
        }

        public void OnEVLButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.OpenEVLLink();
        }

        public void OnREDButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.OpenREDLink();
        }

        public void OnMTDButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.OpenMTDLink();
        }
    }
}
